// Stand-in for the document server, its connection and its external task queue: it reads the events
// that the server would send, one a line, and prints what it would tell its clients.
using System.Collections.Concurrent;
using Ascon.Pilot.BimConverters.Core.ExternalQueue.ExternalTask;
using Ascon.Pilot.BimConverters.Core.ServerOperations;
using Ascon.Pilot.DataClasses;

namespace Ascon.Pilot.Transport
{
	public class ServerConnection : IBimOperationsCallback
	{
		private readonly ICallbacksListener _callbacks;
		private readonly ConcurrentDictionary<Guid, string> _files = new();

		public ServerConnection(ICallbacksListener callbacks)
		{
			_callbacks = callbacks;
		}

		public string GetFilePath(Guid objectId)
		{
			return _files[objectId];
		}

		public void OnServerOperationsChanged()
		{
			Console.WriteLine("operations changed");
		}

		public void Run(TextReader input, Func<DExternalTask, Task> onTask, Func<Guid, Task> onCancel)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				try
				{
					var words = line.Split(' ', 3);
					switch (words[0])
					{
						case "add":
							Send(onTask, BimExternalTaskType.AddFile, Keep(Guid.NewGuid(), line.Substring(4)), null);
							break;
						case "version":
							Send(onTask, BimExternalTaskType.ChangeFileVersion, Keep(Guid.Parse(words[1]), words[2]), null);
							break;
						case "change":
							_callbacks.OnObjectsChange(new DChangeset { Changed = { new DObject { Id = Keep(Guid.Parse(words[1]), words[2]) } } });
							break;
						case "repeat":
							Send(onTask, BimExternalTaskType.ProcessExistFile, null, Guid.Parse(words[1]));
							break;
						case "cancel":
							onCancel(Guid.Parse(words[1])).Wait();
							break;
						default:
							throw new InvalidOperationException($"Unknown event: {line}");
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.GetBaseException().Message);
				}
			}
		}

		private Guid Keep(Guid objectId, string path)
		{
			_files[objectId] = path;
			return objectId;
		}

		private static void Send(Func<DExternalTask, Task> onTask, BimExternalTaskType type, Guid? objectId, Guid? operationId)
		{
			var task = new DExternalTask
			{
				Id = Guid.NewGuid(),
				ObjectId = objectId,
				TaskData = ProtoSerializer.Serialize(new FileProcessInitTaskData
				{
					ExternalTaskType = type,
					OperationId = operationId,
					Change = new DChange { New = new DObject { Id = objectId ?? Guid.Empty } }
				})
			};
			Console.WriteLine($"task {task.Id} of object {objectId}");
			onTask(task).Wait();
		}
	}
}
