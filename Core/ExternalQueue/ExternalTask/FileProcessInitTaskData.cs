using Ascon.Pilot.DataClasses;
using ProtoBuf;

namespace Ascon.Pilot.BimConverters.Core.ExternalQueue.ExternalTask
{
	/// <summary>The data of an external task that asks for a source file to be processed.</summary>
	[ProtoContract]
	public class FileProcessInitTaskData
	{
		[ProtoMember(1)]
		public BimExternalTaskType ExternalTaskType { get; set; }

		[ProtoMember(2)]
		public Guid? OperationId { get; set; }

		[ProtoMember(3)]
		public DChange Change { get; set; }
	}

	public enum BimExternalTaskType
	{
		AddFile,
		ProcessExistFile,
		ChangeFileVersion
	}
}
