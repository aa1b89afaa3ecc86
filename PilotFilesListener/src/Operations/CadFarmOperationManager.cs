/*
 * Runs each conversion of an object's file on the thread pool, logging the operation first as
 * started and then with its result. ProcessAsync serves new, repeated and change-triggered runs.
 * Repeat and cancel find the object through the log, so the operation must already be logged. In
 * automatic mode each processed object is subscribed, so its later changes start new operations
 * until cancelled.
 */
using Ascon.Pilot.BimConverters.Core;
using Ascon.Pilot.BimConverters.Core.ServerOperations;
using Ascon.Pilot.DataClasses;
using PilotFilesListener.Settings;

namespace PilotFilesListener.Operations
{
	/// <summary>Converts objects' files with the converter whose rules take them, logging each conversion.</summary>
	internal class CadFarmOperationManager : ICadFarmOperationManager, IRepeatProcessingService, IObjectChangeListener
	{
		private readonly ILogOperationAdapter _log;
		private readonly IEnumerable<IConverterToIfc> _converters;
		private readonly Func<Guid, string> _getFilePath;
		private readonly IDataSource _dataSource;
		private readonly CommonSettings _settings;

		public CadFarmOperationManager(ILogOperationAdapter log, IEnumerable<IConverterToIfc> converters,
			Func<Guid, string> getFilePath, IDataSource dataSource, CommonSettings settings)
		{
			_log = log;
			_converters = converters;
			_getFilePath = getFilePath;
			_dataSource = dataSource;
			_settings = settings;
		}

		public Task ProcessAsync(Guid objectId, Guid operationId)
		{
			// Logging the id anew without a Status resets it to InProgress, which lets Complete
			// record the result of a repeat under an id that already finished.
			_log.UpdateServerOperation(new ServerOperation { Id = operationId, ObjectId = objectId });
			if (_settings.SourceFilesProcessingType == SourceFilesProcessingType.Automatic)
				_dataSource.Subscribe(new[] { objectId }, this);

			return Task.Run(() =>
			{
				// Starting at Error means any exception ends the run as Error: an object with no
				// known path, a file whose extension no rule names (First throws), or a failed
				// conversion.
				var status = ServerOperationStatus.Error;
				try
				{
					var path = _getFilePath(objectId);
					var converter = _converters.First(c => c.Rules.Any(r => r.FileExtension == Path.GetExtension(path)));
					// Locking the converter lets it run one conversion at a time.
					lock (converter)
						converter.Convert(path);
					status = ServerOperationStatus.Success;
				}
				catch (Exception)
				{
				}
				Complete(operationId, status);
			});
		}

		public void RequestRepeatProcessing(Guid operationId)
		{
			ProcessAsync(Find(operationId).ObjectId, operationId);
		}

		public void RequestCancelProcessing(Guid operationId)
		{
			// Cancelling stops future change-triggered runs and marks the operation Aborted; a run
			// already going is not stopped, and Complete then drops its result because Aborted
			// counts as complete.
			_dataSource.Unsubscribe(new[] { Find(operationId).ObjectId }, this);
			Complete(operationId, ServerOperationStatus.Aborted);
		}

		public void OnObjectChanged(DObject changed)
		{
			// Each change gets a fresh operation id, so every rerun is logged separately.
			ProcessAsync(changed.Id, Guid.NewGuid());
		}

		private void Complete(Guid operationId, ServerOperationStatus status)
		{
			// The lock makes the read, check and write one step among Complete calls, so a result
			// never overwrites an Aborted status or another result.
			lock (_log)
			{
				var operation = Find(operationId);
				if (!operation.Status.IsCompleteStatus())
					_log.UpdateServerOperation(new ServerOperation { Id = operationId, ObjectId = operation.ObjectId, Status = status });
			}
		}

		private ServerOperation Find(Guid operationId)
		{
			// Unknown ids throw, so a repeat or cancel of an unlogged operation fails before doing
			// anything.
			return _log.GetReader().GetOperations().FirstOrDefault(o => o.Id == operationId)
				?? throw new KeyNotFoundException($"Unknown operation {operationId}");
		}
	}
}
