// Stand-in for the Renga CAD application's COM interface, as RengaToIfcConverter calls it: it opens a
// project file that exists and exports a header-only IFC file naming it. It models nothing but the count
// of instances running.
namespace Renga
{
	public class Application
	{
		public static int Running;

		public Application()
		{
			Interlocked.Increment(ref Running);
		}

		public Project Project { get; private set; }

		public int OpenProject(string path)
		{
			Project = File.Exists(path) ? new Project { FilePath = path } : null;
			return Project == null ? 1 : 0;
		}

		public IfcExportSettings CreateIfcExportSettings()
		{
			return new IfcExportSettings();
		}

		public void CloseProject(bool discardChanges)
		{
			Project = null;
		}

		public void Quit()
		{
			Interlocked.Decrement(ref Running);
		}
	}

	public class Project
	{
		internal string FilePath { get; init; }

		public void ExportToIfc2(string fileName, bool overwrite, IfcExportSettings settings)
		{
			File.WriteAllText(fileName, $"""
				ISO-10303-21;
				HEADER;
				FILE_DESCRIPTION(('{Path.GetFileName(FilePath)}'),'2;1');
				FILE_NAME('{Path.GetFileName(fileName)}','{DateTime.UtcNow:s}',(''),(''),'','','');
				FILE_SCHEMA(('IFC{settings.Version.ToString()[1..].ToUpper()}'));
				ENDSEC;
				DATA;
				ENDSEC;
				END-ISO-10303-21;

				""");
		}
	}

	public class IfcExportSettings
	{
		public IfcVersion Version { get; set; }
	}

	public enum IfcVersion
	{
		x2x3,
		x4
	}
}
