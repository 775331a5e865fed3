using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;
using Ralsalio.BioToolbox.PluginInterfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

/// <summary>
/// Plugin definition
/// </summary>
namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// Reboot feature of the plugin
    /// </summary>
    public class Reboot : IButtonFeature, IFeature
    {

  private string  mName;

  private List<RalsalioDevice>  mRalsalioDeviceList;

  private ResourceManager mResourceManager;

  private ConfigurationPlugin mConfigurationPlugin;

        public Reboot(ConfigurationPlugin configurationPlugin, ResourceManager resourceManager)
        {
            this.mConfigurationPlugin = configurationPlugin;
            this.mResourceManager = resourceManager;
            mName = mResourceManager.GetString("REBOOT_FEATURE_NAME");
        }


  public string Name
  {
   get { return mName; }
  }


        /// <summary>
        /// Execute the plugin on the selected devices
        /// </summary>
        /// <param name="checkedRalsalioDevices">checked ralsalio devices</param>
        /// <param name="selectedRalsalioDevice">selected ralsalio device</param>
        public void Execute(List<RalsalioDevice> checkedRalsalioDevices, RalsalioDevice selectedRalsalioDevice)
        {
            // Unlike the updater, any number of checked devices is accepted and each is rebooted
            // in turn on the calling thread.
            if (checkedRalsalioDevices.Count == 0)
            {
                throw new Exception(mResourceManager.GetString("NoDevice"));
            }

            mRalsalioDeviceList = checkedRalsalioDevices;
            string resultString = "";
            EnumLogLevel logresult;

            foreach (RalsalioDevice ralsalioDevice in mRalsalioDeviceList)
            {
                // Result line format is "name serial;REBOOT;SUCCESS" or with FAILED, semicolon
                // separated.
                resultString = ralsalioDevice.Name + " " + ralsalioDevice.SerialNumber + ";" + mResourceManager.GetString("REBOOT") + ";";

                // A device that is not an IDevice throws here and stops the loop, leaving later
                // devices un-rebooted.
                IDevice iRalsalioDevice = (IDevice)ralsalioDevice;
                bool result = mConfigurationPlugin.RebootDevice(iRalsalioDevice);
                if (result)
                {
                    resultString += mResourceManager.GetString("SUCCESS");
                    logresult = EnumLogLevel.INFO;
                }
                else
                {
                    resultString += mResourceManager.GetString("FAILED");
                    logresult = EnumLogLevel.ERROR;
                }
                mConfigurationPlugin.Result(logresult, resultString);
            }
            // This clears the caller's own list, since the field holds that same list rather than
            // a copy.
            mRalsalioDeviceList.Clear();
        }

        //IButtonFeature interface use to display Reboot button in the device name combobox in Toolbox
        /// <summary>
        /// Test if it is possible to process selected morphodevice with a plugin
        /// </summary>
        /// <param name="ralsalioDevice">Current ralsalio device</param>
        /// <returns>True if possible</returns>
        public bool CanProcess(RalsalioDevice ralsalioDevice)
        {
            System.Type deviceType = ralsalioDevice.GetType();

            // Matched by simple interface name only.
            System.Type iConfigurationDevice = deviceType.GetInterface("IDevice");
            if (iConfigurationDevice == null)
            { return false; }
            else
            { return true; }
        }
        
    }
}
