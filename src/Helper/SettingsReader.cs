/*
 * Deserializes a GameSettings object from the named XML file with XmlSerializer; an absent file or
 * malformed content throws to the caller.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace AlienRacer1.Helper
{
    public static class SettingsReader
    {

        public static GameSettings readGameSettings(string XMLFilename)
        {

            GameSettings gameSettings;

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Documents with a DTD are refused, and no external resource is fetched while reading.
            readerSettings.ProhibitDtd = true;
            readerSettings.XmlResolver = null;

            using (Stream settingsStream = File.OpenRead(XMLFilename))
            using (XmlReader reader = XmlReader.Create(settingsStream, readerSettings))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(GameSettings));
                gameSettings = (GameSettings)deserializer.Deserialize(reader);
            }

            return gameSettings;
            
        }
    }
}
