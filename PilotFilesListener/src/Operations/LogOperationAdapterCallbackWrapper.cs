/*
 * Wraps a log operation adapter so that each server-operation update also notifies the BIM
 * operations callback, while reading and disposal pass straight through.
 */
using Ascon.Pilot.BimConverters.Core.ServerOperations;

namespace PilotFilesListener.Operations
{
	internal class LogOperationAdapterCallbackWrapper : ILogOperationAdapter
	{
		private readonly ILogOperationAdapter _adapter;
		private readonly IBimOperationsCallback _callback;

		public LogOperationAdapterCallbackWrapper(ILogOperationAdapter adapter, IBimOperationsCallback callback)
		{
			_adapter = adapter;
			_callback = callback;
		}

		public void UpdateServerOperation(ServerOperation operation)
		{
			try
			{
				_adapter.UpdateServerOperation(operation);
			}
			finally
			{
				// Placed in finally so the callback fires even when the update throws, and the
				// exception still propagates afterwards.
				_callback.OnServerOperationsChanged();
			}
		}

		public ILogDatabaseReader GetReader()
		{
			return _adapter.GetReader();
		}

		public void Dispose()
		{
			_adapter.Dispose();
		}
	}
}
