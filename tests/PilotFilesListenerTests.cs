using PilotFilesListener.Settings;
using Xunit;

namespace Tests
{
	public class PilotFilesListenerTests
	{
		[Fact]
		public void SettingsComeBackTheSame()
		{
			var id = Guid.NewGuid();
			var serializer = new SettingsSerializer();
			var copy = serializer.DeserializeCommon(serializer.Serialize(new CommonSettings { SourceFilesProcessingType = SourceFilesProcessingType.Manual, SourceObjectId = id }));
			Assert.Equal((SourceFilesProcessingType.Manual, id), (copy.SourceFilesProcessingType, copy.SourceObjectId));
		}
	}
}
