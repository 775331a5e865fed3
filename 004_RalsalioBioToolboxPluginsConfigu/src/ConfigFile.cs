/*
 * Holds one configuration file for data binding: its name, a bindable list of sections and a
 * difference flag. Each setter raises PropertyChanged only when it receives a value different from
 * the current one, so bound views refresh without redundant events.
 */
using System;
using System.ComponentModel;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class ConfigFile : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached;
        /// the strings passed in must match the property names exactly for bindings to react.
        /// </summary>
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
        /// Replacing the whole list raises a Sections notification, but adding or removing items
        /// does not; those changes reach listeners only through the BindingList's own ListChanged
        /// event.
        /// </summary>
        public BindingList<ConfigSection> Sections
        {
            get { return _Sections; }
            set
            {
                if (value != _Sections)
                {
                    _Sections = value;
                    NotifyPropertyChanged("Sections");
                }
            }
        }
        private BindingList<ConfigSection> _Sections = new BindingList<ConfigSection>();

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
