/*
 * Tests the files listener end to end over temporary files. Each test builds a fresh log, manager
 * and external-task container around the Renga converter, using default settings and paths from
 * its own map. Tasks go through the container and changes go through the data listener. Finished
 * polls the log until an object's operations are complete. The shared Renga collection keeps these
 * tests from running alongside the converter test, which counts running Renga instances.
 */
using Ascon.Pilot.BimConverters.Core.ExternalQueue.ExternalTask;
using Ascon.Pilot.BimConverters.Core.ServerOperations;
using Ascon.Pilot.DataClasses;
using PilotFilesListener;
using PilotFilesListener.ExternalTasks;
using PilotFilesListener.Operations;
using PilotFilesListener.Settings;
using Xunit;
using static Ascon.Pilot.BimConverters.Core.ExternalQueue.ExternalTask.BimExternalTaskType;
using static Ascon.Pilot.BimConverters.Core.ServerOperations.ServerOperationStatus;

namespace Tests
{
	[Collection("Renga")]
	public class PilotFilesListenerTests : IBimOperationsCallback
	{
		private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
		private readonly Dictionary<Guid, string> _files = new();
		private readonly DataListener _dataListener = new();
		private readonly ILogOperationAdapter _log;
		private readonly ExternalTasksListenersContainer _container;
		private int _callbacks;

		public PilotFilesListenerTests()
		{
			_log = new LogOperationAdapterCallbackWrapper(new LogOperationAdapter(), this);
			var manager = new CadFarmOperationManager(_log, new[] { new RengaToIfcConverter.RengaToIfcConverter() },
				id => _files[id], _dataListener, new CommonSettings());
			_container = new ExternalTasksListenersContainer(manager, manager);
		}

		/// <summary>
		/// Counted for CallbackIsToldEvenWhenTheUpdateThrows.
		/// </summary>
		void IBimOperationsCallback.OnServerOperationsChanged() => _callbacks++;

		[Fact]
		public async Task AddedFileIsConvertedAgainOnEachChangeUntilCancelled()
		{
			var house = NewObject("house.rnp");
			var ifc = Path.ChangeExtension(_files[house], "ifc");
			var task = NewTask(AddFile, house);
			await _container.ProcessExternalTaskAsync(task);
			Assert.Equal(new[] { Success }, Finished(house, 1));
			// Deleting the IFC means its return proves that the change-triggered run converted
			// again.
			File.Delete(ifc);
			Change(house);
			Assert.Equal(new[] { Success, Success }, Finished(house, 2));
			Assert.True(File.Exists(ifc));

			// After cancelling, a change must start no run, so the deleted IFC stays missing and
			// the house keeps two operations.
			await _container.CancelTaskAsync(task.Id);
			File.Delete(ifc);
			Change(house);
			Assert.Equal(new[] { Success, Success }, Finished(house, 2));
			Assert.False(File.Exists(ifc));
		}

		[Fact]
		public async Task NewVersionAndRepeatAreConvertedAndOtherFilesFail()
		{
			var house = NewObject("house.rnp");
			var ifc = Path.ChangeExtension(_files[house], "ifc");
			var version = NewTask(ChangeFileVersion, house);
			await _container.ProcessExternalTaskAsync(version);
			Finished(house, 1);
			File.Delete(ifc);
			// The repeat names the version task's id as its operation, and the house still has one
			// operation afterwards, so the earlier operation reruns under the same id.
			await _container.ProcessExternalTaskAsync(NewTask(ProcessExistFile, null, version.Id));
			Assert.Equal(new[] { Success }, Finished(house, 1));
			Assert.True(File.Exists(ifc));

			// No rule takes a .txt file, so the run ends as Error.
			var note = NewObject("note.txt");
			await _container.ProcessExternalTaskAsync(NewTask(AddFile, note));
			Assert.Equal(new[] { Error }, Finished(note, 1));
		}

		[Fact]
		public async Task IncompleteOrUnknownTasksAreRefused()
		{
			await Assert.ThrowsAsync<ArgumentNullException>(() => _container.ProcessExternalTaskAsync(new DExternalTask()));
			await Assert.ThrowsAsync<ArgumentNullException>(() => _container.ProcessExternalTaskAsync(NewTask(AddFile, null)));
			await Assert.ThrowsAsync<ArgumentNullException>(() => _container.ProcessExternalTaskAsync(NewTask(ProcessExistFile, null)));
			await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => _container.ProcessExternalTaskAsync(NewTask((BimExternalTaskType)9, Guid.NewGuid())));
		}

		[Fact]
		public void CallbackIsToldEvenWhenTheUpdateThrows()
		{
			// The inner adapter throws on the null operation, yet the callback count must still
			// reach one.
			Assert.Throws<NullReferenceException>(() => _log.UpdateServerOperation(null));
			Assert.Equal(1, _callbacks);
		}

		[Fact]
		public void SettingsComeBackTheSame()
		{
			var id = Guid.NewGuid();
			var serializer = new SettingsSerializer();
			var copy = serializer.DeserializeCommon(serializer.Serialize(new CommonSettings { SourceFilesProcessingType = SourceFilesProcessingType.Manual, SourceObjectId = id }));
			Assert.Equal((SourceFilesProcessingType.Manual, id), (copy.SourceFilesProcessingType, copy.SourceObjectId));
		}

		[Fact]
		public void MainConvertsTheAddedFile()
		{
			var settings = Path.Combine(_dir, "settings.xml");
			// An empty element must give default settings.
			File.WriteAllText(settings, "<CommonSettings />");
			// Main returns only after the conversion is complete, so the IFC can be checked at
			// once.
			Console.SetIn(new StringReader("add " + _files[NewObject("main.rnp")]));
			Program.Main(new[] { settings });
			Assert.True(File.Exists(Path.Combine(_dir, "main.ifc")));
		}

		private Guid NewObject(string name)
		{
			var id = Guid.NewGuid();
			// An empty project file is enough, as RengaToIfcConverterTests shows.
			File.WriteAllText(_files[id] = Path.Combine(_dir, name), "");
			return id;
		}

		private static DExternalTask NewTask(BimExternalTaskType type, Guid? objectId, Guid? operationId = null) => new()
		{
			Id = Guid.NewGuid(),
			ObjectId = objectId,
			TaskData = ProtoSerializer.Serialize(new FileProcessInitTaskData { ExternalTaskType = type, OperationId = operationId, Change = new() { New = new() { Id = objectId ?? default } } })
		};

		private void Change(Guid objectId) => _dataListener.OnObjectsChange(new DChangeset { Changed = { new DObject { Id = objectId } } });

		/// <summary>
		/// Polls for up to 10 seconds until the object has exactly count operations, all complete.
		/// On timeout it returns what it last read, so the caller's assertion fails instead of the
		/// test hanging; for example, an object with one finished run and one still running, asked
		/// for two, waits.
		/// </summary>
		private ServerOperationStatus[] Finished(Guid objectId, int count)
		{
			ServerOperation[] operations = null;
			SpinWait.SpinUntil(() => (operations = _log.GetReader().GetOperations().Where(o => o.ObjectId == objectId).ToArray()).Length == count
				&& operations.All(o => o.Status.IsCompleteStatus()), 10000);
			return operations.Select(o => o.Status).ToArray();
		}
	}
}
