/*
 * Pass-through layer between the configuration views and the plugin's ConfigurationAdministrator.
 * Each method makes exactly one call on the administrator received in the constructor and returns
 * its result unchanged. The controller holds no other state, so any caching or validation happens
 * in the administrator.
 */
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;
using Ralsalio.BioToolbox.PluginInterfaces;
using System.Collections;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// Interact with the view and the plugin classes
    /// </summary>
    public class ConfigurationController
    {

        /// <summary>
        /// Set once in the constructor and never replaced, so every view sharing this controller
        /// works on the same administrator.
        /// </summary>
        private ConfigurationAdministrator mConfigurationAdministrator;

        public ConfigurationController(ConfigurationAdministrator configurationAdministrator)
        {
            mConfigurationAdministrator = configurationAdministrator;
        }

        // calls plugin method
        public SortedList GetConfigurationList()
        {
            return mConfigurationAdministrator.GetConfig();
        }

        /// <summary>
        /// Differs from GetConfigurationList only in asking the administrator for its local
        /// configuration instead.
        /// </summary>
        public SortedList GetlocalConfigurationList()
        {
            return mConfigurationAdministrator.GetLocalConfig();
        }

        //calls plugin method
        public void SendNewConfig(bool reboot)
        {
            mConfigurationAdministrator.SendNewConfig(reboot);
        }

        //calls plugin method
        public void ModifyConfig(string key, string value, bool instantTransfer)
        {
            mConfigurationAdministrator.ChangeConfigurationKey(key, value, instantTransfer);
        }

        public void SaveConfig(string fileName)
        {
            mConfigurationAdministrator.SaveConfig(fileName);
        }

        /// <summary>
        /// Forwards to LoadLocalConfiguration, so the file is loaded into the local configuration,
        /// not straight onto a device.
        /// </summary>
        public void LoadConfig(string fileName)
        {
            mConfigurationAdministrator.LoadLocalConfiguration(fileName);
        }

        /// <summary>
        /// Internal, like GetDeviceConfiguration below, so only code in this assembly can reach
        /// these two forwards.
        /// </summary>
        internal void DeleteConfiguration(string path)
        {
            mConfigurationAdministrator.DeleteConfiguration(path);
        }

        internal void GetDeviceConfiguration()
        {
            mConfigurationAdministrator.GetDeviceConfiguration();
        }
    }
}
