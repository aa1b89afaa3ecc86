using System;

namespace PilotFilesListener.Settings
{
    /// <summary> Параметры загруженного BimConverter </summary>
    [Serializable]
    public class CommonSettings : BimSettingsBase
    {
        /// <summary>
        /// Decides whether source files are processed automatically or only on request.
        /// </summary>
        public SourceFilesProcessingType SourceFilesProcessingType { get; set; }
    }

    public enum SourceFilesProcessingType
    {
        Automatic,
        Manual
    }

    /// <summary> Настройки базовых параметров загружаемого BimConverter </summary>
    [Serializable]
    public class BimSettingsBase
    {
        /// <summary>
        /// Shared by every converter settings type, recording who last changed the settings, when
        /// in UTC, and for which source object.
        /// </summary>
        public int AuthorId { get; set; }
        public DateTime ChangedDateUtc { get; set; }
        public Guid SourceObjectId { get; set; }
    }
}
