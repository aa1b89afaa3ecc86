/*
 * Holds the latest record of each operation in a concurrent dictionary keyed by operation id,
 * writes a log4net line for each update and serves as its own reader.
 */
using System.Collections.Concurrent;
using Ascon.Pilot.BimConverters.Core.ServerOperations;
using log4net;

namespace PilotFilesListener.Operations
{
	/// <summary>Keeps the server operations in memory and writes each update to the log.</summary>
	internal class LogOperationAdapter : ILogOperationAdapter, ILogDatabaseReader
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(LogOperationAdapter));
		private readonly ConcurrentDictionary<Guid, ServerOperation> _operations = new();

		public void UpdateServerOperation(ServerOperation operation)
		{
			// An update replaces the whole record under that id, so the latest update is the one
			// that is kept.
			_operations[operation.Id] = operation;
			Log.Info($"Operation {operation.Id} of object {operation.ObjectId}: {operation.Status}");
		}

		public ILogDatabaseReader GetReader()
		{
			return this;
		}

		public IEnumerable<ServerOperation> GetOperations()
		{
			// Values is a snapshot, so updates made while a caller enumerates do not show up in
			// that enumeration.
			return _operations.Values;
		}

		public void Dispose()
		{
		}
	}
}
