/*
 * Represents a named section of a configuration file with a back-reference to its owning file and
 * a difference flag, each property raising PropertyChanged only when its setter is given a
 * different value.
 */
using System;
using System.ComponentModel;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /*
     * Config Section Class
     */
    public class ConfigSection : INotifyPropertyChanged
    {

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
        /// Back-reference to the owning ConfigFile; ConfigFile's Sections list does not assign it,
        /// so code that adds a section must set it, and it stays null until then.
        /// </summary>
        public ConfigFile Parent
        {
            get { return _Parent; }
            set
            {
                if (value != _Parent)
                {
                    _Parent = value;
                    NotifyPropertyChanged("Parent");
                }
            }
        }
        private ConfigFile _Parent;

        public bool IsDifferent
        {
            get { return _IsDifferent; }
            set
            {
                if (value != _IsDifferent)
                {
                    _IsDifferent = value;
                    NotifyPropertyChanged("IsDifferent");
                }
            }
        }

        private bool _IsDifferent;
    }
}
