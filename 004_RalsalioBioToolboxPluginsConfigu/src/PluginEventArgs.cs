/*
 * Defines two immutable carriers of device strings. Their values are set once in the constructors
 * and exposed through read-only properties.
 */
using System;
using System.Resources;

using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;

using Ralsalio.BioToolbox.PluginInterfaces;


namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// Derives from EventArgs and carries a date-time string together with the device's name and
    /// serial number. The date-time is kept as text and is not parsed.
    /// </summary>
    public class DateTimeEventArgs:EventArgs
    {
        private string mDateTimeString;
        private string mName;
        private string mSerialNumber;

        public DateTimeEventArgs(string dateTimeString, string name, string serialNumber)
        {
            mDateTimeString = dateTimeString;
            mName = name;
            mSerialNumber = serialNumber;
        }

        public string DateTimeString
        {
            get { return mDateTimeString; }
        }

        public string Name
        {
            get { return mName; }
        }

        public string SerialNumber
        {
            get { return mSerialNumber; }
        }
    }

    /// <summary>
    /// Holds a device's name, version and serial number. Unlike DateTimeEventArgs, it does not
    /// derive from EventArgs.
    /// </summary>
    public class DeviceEventArgs
    {
        private string mName;
        private string mVersion;
        private string mSerialNumber;

        public DeviceEventArgs(string name, string version, string serialNumber)
        {
            mName = name;
            mVersion = version;
            mSerialNumber = serialNumber;
        }

        public string Name
        {
            get { return mName; }
        }

        public string Version
        {
            get { return mVersion; }
        }

        public string SerialNumber
        {
            get { return mSerialNumber; }
        }
    }
   

}
