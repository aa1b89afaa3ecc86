/*
 * Puts external-task handling and cancellation behind an interface and delegates both to one CAD
 * farm queue listener built from the given services. The wrappers await that listener, so its
 * exceptions, such as those for missing ids, surface through the returned task.
 */
using System;
using System.Threading.Tasks;

using Ascon.Pilot.DataClasses;
using Ascon.Pilot.BimConverters.Core.ServerOperations;

namespace PilotFilesListener.ExternalTasks
{
	internal interface IExternalTasksListenersContainer
	{
		Task ProcessExternalTaskAsync(DExternalTask externalTask);
		
		Task CancelTaskAsync(Guid id);
	}

	public class ExternalTasksListenersContainer : IExternalTasksListenersContainer
	{
		private readonly CadFarmQueueListener _cadFarmQueueListener;

		public ExternalTasksListenersContainer(
			IRepeatProcessingService repeatProcessingService, 
			ICadFarmOperationManager cadFarmManager)
		{
			_cadFarmQueueListener = new CadFarmQueueListener(repeatProcessingService, cadFarmManager);
		}
		
		public async Task ProcessExternalTaskAsync(DExternalTask externalTask)
		{
			await _cadFarmQueueListener.ExternalTaskReceivedAsync(externalTask);
		}

		public async Task CancelTaskAsync(Guid id)
		{
			await _cadFarmQueueListener.CancelReceivedAsync(id);
		}
	}
}
