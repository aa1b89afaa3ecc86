/*
 * Handles external tasks arriving from a queue by decoding their protobuf payload and dispatching
 * on its task type. New files and file-version changes go to the repeat-processing service,
 * together with an object id and the external task id. Reprocessing an existing file goes to the
 * CAD farm operation manager by operation id, and so does cancellation by task id. A missing
 * required id or an unknown task type throws before any work is started; otherwise the task is
 * reported as accepted.
 */
using System;
using System.Threading.Tasks;
using Ascon.Pilot.BimConverters.Core.ExternalQueue.ExternalTask;
using Ascon.Pilot.BimConverters.Core.ServerOperations;

using PilotFilesListener.Operations;

using Ascon.Pilot.DataClasses;
using Ascon.Pilot.DataClasses.RabbitMq.Interfaces;

namespace PilotFilesListener.ExternalTasks
{
	internal class CadFarmQueueListener : IExternalTasksListener
	{
		private readonly IRepeatProcessingService _repeatService;
		private readonly ICadFarmOperationManager _cadFarmManager;

		public CadFarmQueueListener(IRepeatProcessingService repeatService, ICadFarmOperationManager cadFarmManager)
		{
			_repeatService = repeatService;
			_cadFarmManager = cadFarmManager;
		}
		
		/// <inheritdoc />
		public Task<bool> ExternalTaskReceivedAsync(DExternalTask externalTask)
		{
			if (externalTask.TaskData == null)
			{
				throw new ArgumentNullException(nameof(externalTask.TaskData));
			}

			// The payload has been checked for null above, and its task type decides which ids are
			// required below.
			var taskData = ProtoSerializer.Deserialize<FileProcessInitTaskData>(externalTask.TaskData);
			
			switch (taskData.ExternalTaskType)
			{
				case BimExternalTaskType.AddFile:
				{
					if (!externalTask.ObjectId.HasValue)
					{
						throw new ArgumentNullException(nameof(externalTask.ObjectId));
					}

					_repeatService.ProcessAsync(externalTask.ObjectId.Value, externalTask.Id);
					break;
				}
				case BimExternalTaskType.ProcessExistFile:
				{
					if (!taskData.OperationId.HasValue)
					{
						throw new ArgumentNullException(nameof(taskData.OperationId));
					}

					_cadFarmManager.RequestRepeatProcessing(taskData.OperationId.Value);
					break;
				}
				case BimExternalTaskType.ChangeFileVersion:
				{
					if (!externalTask.ObjectId.HasValue)
					{
						throw new ArgumentNullException(nameof(externalTask.ObjectId));
					}
					_repeatService.ProcessAsync(taskData.Change.New.Id, externalTask.Id);
					break;
				}
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Reached only after one of the known cases has dispatched its work, so this method
			// never returns false.
			return Task.FromResult(true);
		}
		
		/// <inheritdoc />
		public Task CancelReceivedAsync(Guid taskId)
		{
			_cadFarmManager.RequestCancelProcessing(taskId);

			return Task.CompletedTask;
		}
	}
}
