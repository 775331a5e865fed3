/*
 * Event data holding one path, set in the constructor and readable only through Path.
 */
using System;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class DeleteEventArgs : EventArgs
    {
        private string mPath;

        public DeleteEventArgs(string path)
        {
            mPath = path;
        }

        public string Path
        {
            get { return mPath; }
        }
    }
}
