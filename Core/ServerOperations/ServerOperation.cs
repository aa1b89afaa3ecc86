/*
 * Describes one logged processing of an object's file and its status, plus the contracts for
 * repeating or cancelling such an operation, storing its updates, reading the logged ones back and
 * being told they changed.
 */
namespace Ascon.Pilot.BimConverters.Core.ServerOperations
{
	/// <summary>The processing of an object's source file, as the server's operations log keeps it.</summary>
	public class ServerOperation
	{
		public Guid Id { get; set; }
		public Guid ObjectId { get; set; }
		/// <summary>
		/// An operation logged without setting Status is InProgress, the enum's first value, which
		/// is how the manager marks a run as started.
		/// </summary>
		public ServerOperationStatus Status { get; set; }
	}

	public enum ServerOperationStatus
	{
		InProgress,
		Success,
		Error,
		Aborted
	}

	public interface IRepeatProcessingService
	{
		Task ProcessAsync(Guid objectId, Guid operationId);
	}

	public interface ICadFarmOperationManager
	{
		void RequestRepeatProcessing(Guid operationId);

		void RequestCancelProcessing(Guid operationId);
	}

	public interface ILogOperationAdapter : IDisposable
	{
		void UpdateServerOperation(ServerOperation operation);

		ILogDatabaseReader GetReader();
	}

	public interface ILogDatabaseReader
	{
		IEnumerable<ServerOperation> GetOperations();
	}

	public interface IBimOperationsCallback
	{
		void OnServerOperationsChanged();
	}
}
