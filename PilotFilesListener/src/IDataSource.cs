using Ascon.Pilot.DataClasses;

namespace PilotFilesListener
{
	/// <summary>Tells subscribed listeners of changes to the objects they subscribed to.</summary>
	internal interface IDataSource
	{
		void Subscribe(IEnumerable<Guid> ids, IObjectChangeListener listener);

		void Unsubscribe(IEnumerable<Guid> ids, IObjectChangeListener listener);
	}

	internal interface IObjectChangeListener
	{
		void OnObjectChanged(DObject changed);
	}
}
