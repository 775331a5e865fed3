/*
 * Pings each checked device through the configuration plugin and logs one INFO or ERROR line per
 * device, in list order. The device list is emptied afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;


using Ralsalio.BioToolbox.PluginInterfaces;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class Ping : IButtonFeature
    {
        private string mName;
        private List<RalsalioDevice> mRalsalioDeviceList;
        private ResourceManager mResourceManager;
        private ConfigurationPlugin mConfigurationPlugin;

        public Ping(ConfigurationPlugin configurationPlugin, ResourceManager resourceManager)
        {
            mConfigurationPlugin = configurationPlugin;
            mResourceManager = resourceManager;
            mName = mResourceManager.GetString("PingFeature");
        }

        #region IFeature Members

        public string Name
        {
            get { return mName; }
        }

        public void Execute(List<RalsalioDevice> checkedRalsalioDevice, RalsalioDevice selectedRalsalioDevice)
        {
            // An empty selection throws a localized exception before any device is contacted.
            // Unlike the configuration feature, several devices are allowed.
            if (checkedRalsalioDevice.Count == 0)
            {
                throw new Exception(mResourceManager.GetString("NoDevice"));
            }
            mRalsalioDeviceList = checkedRalsalioDevice;
            string result = "";

            foreach (RalsalioDevice ralsalioDevice in mRalsalioDeviceList)
            {
                // The result text is rebuilt for each device, so each log line describes only that
                // device.
                result = ralsalioDevice.Name + " " + ralsalioDevice.SerialNumber + ";" + mResourceManager.GetString("PING") + ";";

                // The cast throws InvalidCastException for a device that does not implement
                // IDevice; CanProcess reports this in advance.
                IDevice device = (IDevice)ralsalioDevice;

                if (mConfigurationPlugin.PingDevice(device))
                {
                    result += mResourceManager.GetString("SUCCESS");
                    mConfigurationPlugin.Result(EnumLogLevel.INFO, result);
                }
                else
                {
                    result += mResourceManager.GetString("FAILED");
                    mConfigurationPlugin.Result(EnumLogLevel.ERROR, result);
                }
            }
            // Clears the caller's list itself, because mRalsalioDeviceList refers to the same list
            // object that was passed in, not a copy.
            mRalsalioDeviceList.Clear();
        }

        /// <summary>
        /// Matches the interface by name on the runtime type, so only devices whose class
        /// implements an interface called IDevice pass.
        /// </summary>
        public bool CanProcess(RalsalioDevice ralsalioDevice)
        {
            Type type = ralsalioDevice.GetType();
            Type device = type.GetInterface("IDevice");
            if (device == null)
                return false;
            else
                return true;
        }

        #endregion
    }
}
