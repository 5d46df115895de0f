/*
 * Holds user settings that are saved to and loaded from XML through ObjectXMLSerializer. The field
 * initializers give defaults, and a loaded file overrides them.
 */
using System.Xml.Serialization;
using System.Drawing;

namespace RalriLin
{
    public class Settings
    {
        public Size DefaultCaptureSize;
        public Point Position;
        public string SkinFileName = "";
        public string DefaultSavePath = ".\\captured\\";
        public string DefaultSaveFormat = "png";
        public int SkinMode;

        /// <summary>
        /// Left out of the XML, so after Load this keeps its default value.
        /// </summary>
        [XmlIgnore]
        public string SettingFilePath = ".\\";

        public Settings()
        {
        }
        public static Settings Load(string path)
        {
            ObjectXMLSerializer ser = new ObjectXMLSerializer();
            // The new Settings only supplies the type; the returned instance comes from the file.
            return (Settings)ser.Load(new Settings(), path);
        }
        public void Save(string path)
        {
            ObjectXMLSerializer ser = new ObjectXMLSerializer();
            ser.Save(this, path);
        }
        
    }
}
