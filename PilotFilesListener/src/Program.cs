/*
 * Loads settings from the file named by the first argument or from settings.xml beside the
 * program. Wires one Renga converter, the operation log and the manager to the server connection,
 * then feeds it events from standard input. When input ends, it waits until every logged operation
 * is complete.
 */
using Ascon.Pilot.Transport;
using log4net;
using log4net.Config;
using PilotFilesListener.ExternalTasks;
using PilotFilesListener.Operations;
using PilotFilesListener.Settings;

namespace PilotFilesListener
{
	/// <summary>Starts the files listener on the server events read from the standard input.</summary>
	internal static class Program
	{
		public static void Main(string[] args)
		{
			BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly));
			var file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "settings.xml");
			var settings = new SettingsSerializer().DeserializeCommon(File.ReadAllText(file));

			var dataListener = new DataListener();
			var server = new ServerConnection(dataListener);
			// The converter is disposed when Main returns, which is only after the wait below.
			using var converter = new RengaToIfcConverter.RengaToIfcConverter();
			converter.Initialize();
			using var log = new LogOperationAdapterCallbackWrapper(new LogOperationAdapter(), server);
			var manager = new CadFarmOperationManager(log, new[] { converter }, server.GetFilePath, dataListener, settings);
			var container = new ExternalTasksListenersContainer(manager, manager);

			server.Run(Console.In, container.ProcessExternalTaskAsync, container.CancelTaskAsync);
			// Run returns when input ends, but conversions may still be running on the thread
			// pool; polling every 100 ms until all are complete keeps the converter from being
			// disposed under one.
			while (log.GetReader().GetOperations().Any(o => !o.Status.IsCompleteStatus()))
				Thread.Sleep(100);
		}
	}
}
