/*
 * Pairs a local and a remote attribute set for one configuration key and exposes whether they
 * should be highlighted as differing. The key subscribes to PropertyChanged on whichever attribute
 * objects it currently holds, so edits inside either set are re-announced as changes to the
 * matching attribute and value properties. Highlighted is recomputed through HighlightKeyDecision
 * after every such edit and after every replacement, and raises its own notification only when the
 * result flips.
 */
using System;
using System.ComponentModel;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /*
     * Config Key Class
     */
    public class ConfigKey : INotifyPropertyChanged
    {

        /// <summary>
        /// Hooks the two default attribute objects created by the field initializers; without this,
        /// edits made to them before any replacement would update neither the values nor
        /// Highlighted.
        /// </summary>
        public ConfigKey()
        {
            _LocalKeyAttr.PropertyChanged += new PropertyChangedEventHandler(LocalKeyAttrChanged);
            _RemoteKeyAttr.PropertyChanged += new PropertyChangedEventHandler(RemoteKeyAttrChanged);
        }

        /// <summary>
        /// Any change inside the local attributes may alter the shown value or presence, so both
        /// dependent names are raised and the highlight is re-evaluated.
        /// </summary>
        private void LocalKeyAttrChanged(Object obj, PropertyChangedEventArgs args)
        {
            NotifyPropertyChanged("LocalKeyAttr");
            NotifyPropertyChanged("LocalValue");
            Highlighted = HighlightKeyDecision(LocalKeyAttr, RemoteKeyAttr);
        }

        private void RemoteKeyAttrChanged(Object obj, PropertyChangedEventArgs args)
        {
            NotifyPropertyChanged("RemoteKeyAttr");
            NotifyPropertyChanged("RemoteValue");
            Highlighted = HighlightKeyDecision(LocalKeyAttr, RemoteKeyAttr);
        } 


        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public String Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        private string _Name = string.Empty;

        /// <summary>
        /// Read-only views onto the attribute objects; having no setters, their notifications come
        /// from the attribute handlers and setters.
        /// </summary>
        public String LocalValue
        {
            get { return _LocalKeyAttr.value; }
        }

        public String RemoteValue
        {
            get { return _RemoteKeyAttr.value; }
        }

        public Boolean Highlighted
        {
            get { return _Highlighted; }
            set
            {
                if (value != _Highlighted)
                {
                    _Highlighted = value;
                    NotifyPropertyChanged("Highlighted");
                }
            }
        }
        private bool _Highlighted;

        public ConfigurationKeyAttributes LocalKeyAttr
        {
            get { return _LocalKeyAttr; }
            set
            {
                // Null stands for a key missing from the local list and is shown as absent.
                value = value ?? new ConfigurationKeyAttributes();
                if (value != _LocalKeyAttr)
                {
                    // Unhooking before the swap stops the old object, which may still be
                    // referenced elsewhere, from driving this key; removal with a fresh delegate
                    // works because delegates compare by target and method.
                    _LocalKeyAttr.PropertyChanged -= new PropertyChangedEventHandler(LocalKeyAttrChanged);
                    _LocalKeyAttr = value;
                    _LocalKeyAttr.PropertyChanged += new PropertyChangedEventHandler(LocalKeyAttrChanged);
                    NotifyPropertyChanged("LocalKeyAttr");
                    NotifyPropertyChanged("LocalValue");
                    Highlighted = HighlightKeyDecision(LocalKeyAttr, RemoteKeyAttr);
                }
            }
        }

        private ConfigurationKeyAttributes _LocalKeyAttr = new ConfigurationKeyAttributes();

        public ConfigurationKeyAttributes RemoteKeyAttr
        {
            get { return _RemoteKeyAttr; }
            set
            {
                // Same null replacement as the local setter, so the remote field never holds null
                // and its members can always be read.
                value = value ?? new ConfigurationKeyAttributes();
                if (value != _RemoteKeyAttr)
                {
                    _RemoteKeyAttr.PropertyChanged -= new PropertyChangedEventHandler(RemoteKeyAttrChanged);
                    _RemoteKeyAttr = value;
                    _RemoteKeyAttr.PropertyChanged += new PropertyChangedEventHandler(RemoteKeyAttrChanged);
                    NotifyPropertyChanged("RemoteKeyAttr");
                    NotifyPropertyChanged("RemoteValue");
                    Highlighted = HighlightKeyDecision(LocalKeyAttr, RemoteKeyAttr);
                }
            }
        }

        private ConfigurationKeyAttributes _RemoteKeyAttr = new ConfigurationKeyAttributes();

        /// <summary>
        /// When both sides have a value, highlights only if the strings differ: local "5" and
        /// remote "6" gives true, "5" and "5" gives false. Otherwise it highlights only a key
        /// present locally but absent remotely, so a key present only remotely gives false.
        /// </summary>
        private bool HighlightKeyDecision(ConfigurationKeyAttributes localAttr, ConfigurationKeyAttributes remoteAttr)
        {
            if (localAttr.IsValuePresent && remoteAttr.IsValuePresent)
            {
                if (localAttr.value == remoteAttr.value)
                {
                    return false;
                }
                return true;
            }
            else if (localAttr.present && !remoteAttr.present)
            {
                return true;
            }
            return false;
        }
    }
}
