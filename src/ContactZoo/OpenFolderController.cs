using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ContactZoo
{
    public class OpenFolderController : MonoBehaviour
    {
        public void Open(string path)
        {
            // Path is resolved against the process working directory, not the data folder.
            string fullPath = Path.Combine(Path.GetFullPath("."), path);
            OpenInWinFileBrowser(fullPath);
        }

        /// <summary>
        /// Quotes are added so paths with spaces reach the open command as one argument; -R reveals
        /// a file instead of opening it.
        /// </summary>
        private void OpenInMacFileBrowser(string path)
        {
            bool openInsidesOfFolder = false;

            // try mac
            string macPath = path.Replace("\\", "/"); // mac finder doesn't like backward slashes

            if (Directory.Exists(macPath)) // if path requested is a folder, automatically open insides of that folder
            {
                openInsidesOfFolder = true;
            }

            if (!macPath.StartsWith("\""))
            {
                macPath = "\"" + macPath;
            }

            if (!macPath.EndsWith("\""))
            {
                macPath = macPath + "\"";
            }

            string arguments = (openInsidesOfFolder ? "" : "-R ") + macPath;

            try
            {
                System.Diagnostics.Process.Start("open", arguments);
            }
            catch (Win32Exception e)
            {
                e.HelpLink = ""; // do this to disable "visit help link?" dialogue which is for cmd-line users only
            }
        }

        public static void OpenInWinFileBrowser(string path)
        {
            bool openInsidesOfFolder = false;

            // try windows
            string winPath = path.Replace("/", "\\"); // windows explorer doesn't like forward slashes
            // A forward slash would be read by explorer as a switch, hence the replacement above.
            if (Directory.Exists(winPath)) // if path requested is a folder, automatically open insides of that folder
            {
                openInsidesOfFolder = true;
            }

            try
            {
                Process.Start("explorer", (openInsidesOfFolder ? "" : "/select,") + winPath); // /select, reveals a file instead of opening it
            }
            catch (Win32Exception e)
            {
                Debug.Log(e.Message);
                e.HelpLink = ""; // do this to disable "visit help link?" dialogue which is for cmd-line users only
            }
        }
    }
}
