// Stand-in for the document server's client library: the data classes, the protobuf serializer and the
// listener contracts that the files listener calls; only those members.
using Ascon.Pilot.DataClasses;
using ProtoBuf;

namespace Ascon.Pilot.DataClasses
{
	[ProtoContract]
	public class DObject
	{
		[ProtoMember(1)]
		public Guid Id { get; set; }
	}

	[ProtoContract]
	public class DChange
	{
		[ProtoMember(1)]
		public DObject New { get; set; }
	}

	public class DChangeset
	{
		public List<DObject> Changed { get; } = new();
	}

	public class DExternalTask
	{
		public Guid Id { get; set; }
		public Guid? ObjectId { get; set; }
		public byte[] TaskData { get; set; }
	}

	public class DRule
	{
		public Guid Id { get; set; }
		public ChangeType ChangeType { get; set; }
		public string FileExtension { get; set; }
	}

	public enum ChangeType
	{
		Add,
		ModelFile
	}

	public class ProtoExceptionInfo
	{
	}

	public static class ProtoSerializer
	{
		public static byte[] Serialize<T>(T value)
		{
			using var stream = new MemoryStream();
			Serializer.Serialize(stream, value);
			return stream.ToArray();
		}

		public static T Deserialize<T>(byte[] data)
		{
			return Serializer.Deserialize<T>(new MemoryStream(data));
		}
	}
}

namespace Ascon.Pilot.DataClasses.RabbitMq.Interfaces
{
	public interface IExternalTasksListener
	{
		Task<bool> ExternalTaskReceivedAsync(DExternalTask externalTask);

		Task CancelReceivedAsync(Guid taskId);
	}
}

namespace Ascon.Pilot.Transport
{
	public interface ICallbacksListener
	{
		void OnObjectsChange(DChangeset changeSet);

		void OnNotifyChangeAsyncCompleted(DChangeset changeSet);

		void NotifyChangeAsyncError(Guid identity, ProtoExceptionInfo exception);
	}
}
