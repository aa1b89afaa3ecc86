/*
 * Converts CommonSettings to and from an XML string: Serialize writes the XML into an in-memory
 * buffer and decodes it as UTF-8, and DeserializeCommon re-encodes the string as UTF-8 bytes so
 * the two methods round-trip.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using log4net;
using Ascon.Pilot.BimConverters.Core;

namespace PilotFilesListener.Settings
{
    class SettingsSerializer
    {
        public string Serialize(CommonSettings settings)
        {
            var ser = new XmlSerializer(typeof(CommonSettings));
            using (var ms = new MemoryStream())
            {
                ser.Serialize(ms, settings);

                // ToArray copies just the bytes written so far, and they are decoded here as UTF-8
                // text.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public CommonSettings DeserializeCommon(string source)
        {
            var ser = new XmlSerializer(typeof(CommonSettings));
            // A null source throws ArgumentNullException from GetBytes before any XML is read.
            using(var ms = new MemoryStream(Encoding.UTF8.GetBytes(source)))
            {
                
                // Malformed XML makes Deserialize throw InvalidOperationException rather than
                // return null.
                return (CommonSettings)ser.Deserialize(ms);
                
            }
        }
    }
}
