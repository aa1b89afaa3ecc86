/*
 * Checks that a conversion writes an IFC4 file beside the project with its name, that a missing
 * project throws, and that no Renga instance is left running.
 */
using Xunit;

namespace Tests
{
	[Collection("Renga")]
	public class RengaToIfcConverterTests
	{
		[Fact]
		public void ConvertWritesTheIfcBesideTheProjectOrThrows()
		{
			var dir = Directory.CreateTempSubdirectory().FullName;
			var path = Path.Combine(dir, "house.rnp");
			File.WriteAllText(path, "");
			// Read before the converter exists and compared while it is still undisposed, so each
			// conversion, failed or not, must leave no instance running.
			var running = Renga.Application.Running;
			using var converter = new RengaToIfcConverter.RengaToIfcConverter();

			Assert.Throws<InvalidOperationException>(() => converter.Convert(Path.Combine(dir, "none.rnp")));
			var ifc = converter.Convert(path);

			Assert.Equal(Path.Combine(dir, "house.ifc"), ifc);
			Assert.Contains("FILE_SCHEMA(('IFC4'))", File.ReadAllText(ifc));
			Assert.Equal(running, Renga.Application.Running);
		}
	}
}
