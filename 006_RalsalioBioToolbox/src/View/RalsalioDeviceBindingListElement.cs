/*
 * A bindable row of the device list holding name, address, serial number, version and a checked
 * flag. Each setter stores the value and raises PropertyChanged with the property's name only when
 * the value changes, so rewriting an unchanged device leaves the view alone.
 */
using System;
using System.ComponentModel;

namespace Ralsalio.BioToolbox.View
{
    /// <summary>
    /// One row of the device list: a device's identity and whether it is checked, refreshed in place.
    /// </summary>
    public class RalsalioDeviceBindingListElement : INotifyPropertyChanged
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
                // Strings compare by value, and null differs from empty, so replacing the initial
                // empty string with null raises an event.
                if (value != _Name)
                {
                    _Name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        private string _Name = string.Empty;

        public String Address
        {
            get { return _Address; }
            set
            {
                if (value != _Address)
                {
                    _Address = value;
                    NotifyPropertyChanged("Address");
                }
            }
        }
        private string _Address = string.Empty;

        public String SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                if (value != _SerialNumber)
                {
                    _SerialNumber = value;
                    NotifyPropertyChanged("SerialNumber");
                }
            }
        }
        private string _SerialNumber = string.Empty;

        public String Version
        {
            get { return _Version; }
            set
            {
                if (value != _Version)
                {
                    _Version = value;
                    NotifyPropertyChanged("Version");
                }
            }
        }
        private string _Version = string.Empty;

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                // The flag starts false, so setting false again raises nothing.
                if (value != _Checked)
                {
                    _Checked = value;
                    NotifyPropertyChanged("Checked");
                }
            }
        }
        private bool _Checked;
    }
}
