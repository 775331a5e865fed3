/*
 * Carries a configuration change event: a key name plus two sorted lists, a configuration and a
 * local configuration. It keeps the references it is given and exposes them through read-only
 * properties, so receivers see the same list instances the sender passed in.
 */
using System;
using System.Collections;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    // Internal Plugin message
    public class ChangeConfigurationEventArgs : EventArgs
    {
        private string mKey;

        private SortedList mConfiguration;

        private SortedList mLocalConfiguration;


        public ChangeConfigurationEventArgs(string key, SortedList configuration, SortedList localConfiguration)
        {
            mKey = key;
            mConfiguration = configuration;
            mLocalConfiguration = localConfiguration;
        }

        public String Key
        {
            get { return mKey; }
        }

        public SortedList Configuration
        {
            get { return mConfiguration; }
        }

        public SortedList LocalConfiguration
        {
            get { return mLocalConfiguration; }
        }
    }
}
