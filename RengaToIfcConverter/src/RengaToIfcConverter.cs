/*
 * Converts Renga project files to IFC files saved beside the source. The constructor checks that a
 * Renga instance can be started. Convert then drives a fresh instance through open, IFC4 export,
 * close and quit, and returns the output path. Rules declare the .rnp file changes the converter
 * handles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ascon.Pilot.BimConverters.Core;
using Renga;
using Ascon.Pilot.DataClasses;

namespace RengaToIfcConverter
{
    /// <summary>
    /// Plug-in converter for Renga projects; each Convert call quits one a failed conversion left
    /// running and starts its own Renga instance, and Dispose quits one a conversion left running.
    /// </summary>
    public class RengaToIfcConverter : IConverterToIfc, IDisposable
    {
        private Renga.Application _rengaApp;

        public RengaToIfcConverter()
        {
            if (!Connect())
                throw new InvalidOperationException("Failed to init Renga application");
        }

        public string Convert(string path)
        {
            _rengaApp?.Quit();
            _rengaApp = new Renga.Application();
            // Any nonzero result from OpenProject counts as failure, and the exception leaves the
            // instance assigned.
            if (_rengaApp.OpenProject(path) != 0)
            {
                throw new InvalidOperationException("Failed to open source file in Renga");
            }

            // Only the extension changes, so C:\m\house.rnp exports to C:\m\house.ifc.
            var fileName = Path.ChangeExtension(path, "ifc");

            var settings = _rengaApp.CreateIfcExportSettings();
            settings.Version = IfcVersion.x4;
            _rengaApp.Project.ExportToIfc2(fileName, true, settings);

            _rengaApp.CloseProject(true);
            _rengaApp.Quit();
            // Clearing the field after Quit stops Dispose and the next Convert from quitting an
            // instance that is already closed.
            _rengaApp = null;
            return fileName;
        }

        public bool Connect()
        {
            // Starts a throwaway instance and quits it at once, so no instance stays running after
            // the check.
            var application = new Renga.Application();
            if (application != null)
            {
                application.Quit();
                return true;
            }

            return false;
        }

        public void Initialize()
        {
        }

        public void Dispose()
        {
            _rengaApp?.Quit();
        }

        public string Name => "RNP to IFC converter";

        /// <summary>
        /// Each getter call builds a new array holding two .rnp rules, one for ModelFile changes
        /// and one for Add.
        /// </summary>
        public IEnumerable<DRule> Rules => new[]
        {
            new DRule
            {
                Id = new Guid("{A9BF7CDD-C877-4F6B-97BC-10C3D5EF0621}"),
                ChangeType = ChangeType.ModelFile,
                FileExtension = ".rnp"
            },
            new DRule
            {
                Id = new Guid("{F1327CD2-F727-4732-A03B-ECD4DA0365FD}"),
                ChangeType = ChangeType.Add,
                FileExtension = ".rnp"
            }
        };
    }
}
