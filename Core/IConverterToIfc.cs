using Ascon.Pilot.DataClasses;

namespace Ascon.Pilot.BimConverters.Core
{
	/// <summary>A plug-in that converts the source files its rules name into IFC.</summary>
	public interface IConverterToIfc
	{
		string Name { get; }

		IEnumerable<DRule> Rules { get; }

		void Initialize();

		string Convert(string path);
	}
}
