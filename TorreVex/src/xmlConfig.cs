using System;
using System.IO;
using System.Xml;

namespace TorreVex
{
    /// <summary>
    /// The program's settings: one element per key in an XML file. Config.xml beside the program
    /// holds the shipped defaults and stays as shipped; the settings read and written are the
    /// user's copy of it.
    /// </summary>
    public class xmlConfig
    {
        /// <summary>
        /// The shipped defaults.
        /// </summary>
        internal static string DefaultFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml");

        /// <summary>
        /// The user's settings, kept across starts.
        /// </summary>
        internal static string UserFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorreVex", "Config.xml");

        /// <summary>
        /// The value of a key, or null when the file has no such key.
        /// </summary>
        public string ReadConfig(string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(UserFile);
            XmlNode node = doc.DocumentElement.SelectSingleNode(key);
            return node == null ? null : node.InnerText;
        }

        public void WriteConfig(string key, string value)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(UserFile);
            XmlNode node = doc.DocumentElement.SelectSingleNode(key) ?? doc.DocumentElement.AppendChild(doc.CreateElement(key));
            node.InnerText = value;
            doc.Save(UserFile);
        }

        /// <summary>
        /// Makes the user's copy from the shipped defaults when there is none yet; saved settings
        /// are kept.
        /// </summary>
        public void IniReset()
        {
            if (!File.Exists(UserFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(UserFile));
                File.Copy(DefaultFile, UserFile);
            }
        }
    }
}
