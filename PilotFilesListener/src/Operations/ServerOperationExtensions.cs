/*
 * Treats Error, Success and Aborted as final operation statuses, and any other status as not
 * complete.
 */
using Ascon.Pilot.BimConverters.Core.ServerOperations;

namespace PilotFilesListener.Operations
{
	public static class ServerOperationExtensions
	{
		public static bool IsCompleteStatus(this ServerOperationStatus status)
		{
			return status == ServerOperationStatus.Error
				|| status == ServerOperationStatus.Success
				|| status == ServerOperationStatus.Aborted;
		}
	}
}
