/*
 * A bindable row holding a device's name, serial number and clock text. Each setter stores a new
 * value and raises PropertyChanged with that property's name, so a bound view refreshes only the
 * changed cell.
 */
using System;
using System.ComponentModel;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// One row of the date and time window: a device and its clock, refreshed in place.
    /// </summary>
    public class RalsalioDeviceRTCBindingListElement : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            // Checked first because the event is null until a handler is attached.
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
                // Equal strings raise no event; setting null where the value is empty counts as a
                // change and raises one.
                if (value != _Name)
                {
                    _Name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        private string _Name = string.Empty;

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

        public String DateTime
        {
            get { return _DateTime; }
            set
            {
                if (value != _DateTime)
                {
                    _DateTime = value;
                    NotifyPropertyChanged("DateTime");
                }
            }
        }
        private string _DateTime = string.Empty;
    }
}
