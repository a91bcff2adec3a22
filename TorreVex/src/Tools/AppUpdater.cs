using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace TorreVex.Tools
{
    /// <summary>
    /// Fetches the update list and tells whether it offers a newer version than this program's.
    /// </summary>
    public class AppUpdater
    {
        private string updaterUrl;

        /// <summary>
        /// Address of the update list (the configured Url + "/UpdateList.xml").
        /// </summary>
        public string UpdaterUrl
        {
            get { return updaterUrl; }
            set { updaterUrl = value; }
        }

        /// <summary>
        /// Downloads UpdaterUrl into folder\UpdateList.xml, creating the folder.
        /// </summary>
        public void DownAutoUpdateFile(string folder)
        {
            Directory.CreateDirectory(folder);
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(updaterUrl, Path.Combine(folder, "UpdateList.xml"));
            }
        }

        /// <summary>
        /// True when the list's AutoUpdater/Application/Version is newer than the program's own
        /// assembly version.
        /// </summary>
        public bool CheckForUpdate(string listFile)
        {
            string version = new XmlFiles(listFile).GetNodeValue("AutoUpdater/Application/Version");
            return new Version(version) > Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
