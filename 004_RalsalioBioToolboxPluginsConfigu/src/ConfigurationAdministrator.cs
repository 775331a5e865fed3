/*
 * Runs a modal configuration session for one device that implements IConfigDevice. Execute checks
 * the selection, and Initialize builds a controller and a ConfigurationWindow, subscribes the
 * window to three events and reads the device's keys into two sorted lists. The device list holds
 * what the device reported and the local list holds the user's edits. The window's controller
 * calls the internal methods to edit, delete, load, save and send keys, and each of them raises an
 * event so the window redraws from the lists it receives. CleanUp unsubscribes the window once the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Resources;

using Ralsalio.BioToolbox.PluginInterfaces;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class ConfigurationAdministrator : IButtonFeature
    {
        private string mName;
        private string mResult;
        private ResourceManager mResourceManager;

        private ConfigurationWindow mView;

        /// <summary>
        /// Both lists map a key string to ConfigurationKeyAttributes. They are filled by separate
        /// conversion calls, so they hold distinct attribute objects, and editing a local value
        /// leaves the device value untouched.
        /// </summary>
        private SortedList mDeviceConfiguration;
        private SortedList mLocalConfiguration;

        /// <summary>
        /// Set by Initialize. The GUI methods cast it to IConfigDevice, so Initialize must have run
        /// before any of them is called.
        /// </summary>
        private RalsalioDevice mRalsalioDevice;

        private ConfigurationPlugin mConfigurationPlugin;

        public ConfigurationAdministrator(ConfigurationPlugin configurationPlugin, ResourceManager resourceManager)
        {
            mConfigurationPlugin = configurationPlugin;
            mResourceManager = resourceManager;
            mName = mResourceManager.GetString("AdministrationFeature");
            mResult = "";
        }

        #region IFeature Members

        public string Name
        {
            get { return mName; }
        }

        public void Execute(List<RalsalioDevice> checkedRalsalioDevices, RalsalioDevice selectedRalsalioDevice)
        {
            // Exactly one checked device is required. With zero or several, a localized exception
            // is thrown before any window or controller is created.
            if (checkedRalsalioDevices.Count == 0)
            {
                throw new Exception(mResourceManager.GetString("NoDevice"));
            }
            else if (checkedRalsalioDevices.Count > 1)
            {
                throw new Exception(mResourceManager.GetString("OnlyOneDevice"));
            }
            else
            {
                Initialize(checkedRalsalioDevices[0]);

                // ShowDialog blocks until the window closes, so CleanUp runs only after the
                // session ends.
                mView.ShowDialog();

                CleanUp();
            }
        }

        /// <summary>
        /// Looks the interface up by name on the runtime type, so a device passes only if its class
        /// implements an interface called IConfigDevice.
        /// </summary>
        public bool CanProcess(RalsalioDevice ralsalioDevice)
        {
            Type type = ralsalioDevice.GetType();
            Type config = type.GetInterface("IConfigDevice");
            if (config == null)
                return false;
            else
                return true;
        }

        #endregion

        private void Initialize(RalsalioDevice ralsalioDevice)
        {
            mRalsalioDevice = ralsalioDevice;

            // Each session gets a fresh controller and window. The controller receives this
            // administrator so it can call back into it.
            ConfigurationController controller = new ConfigurationController(this);
            mView = new ConfigurationWindow(controller, mResourceManager);
            // Observers are attached before the configuration is read, so the window receives the
            // first ConfigurationNotification with the loaded lists.
            AttachObserver(this.mView);

            GetDeviceConfiguration();
        }

        private void CleanUp()
        {
            DettachObserver(this.mView);
        }

        #region GUI interface

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it change this
        /// administrator's state.
        /// </summary>
        internal SortedList GetConfig()
        {
            return mDeviceConfiguration;
        }

        internal SortedList GetLocalConfig()
        {
            return mLocalConfiguration;
        }

        internal void GetDeviceConfiguration()
        {
            IConfigDevice configDevice = (IConfigDevice)mRalsalioDevice;
            // Both lists come from the same Hashtable read, so right after this call every key is
            // present in both lists with equal values.
            Hashtable deviceConfiguration = mConfigurationPlugin.GetDeviceConfiguration(configDevice);
            mDeviceConfiguration = ConvertHashTableToConfigKeysSortedList(deviceConfiguration);
            mLocalConfiguration = ConvertHashTableToConfigKeysSortedList(deviceConfiguration);
            OnConfigurationNotification(mDeviceConfiguration,mLocalConfiguration);
        }

        /// <summary>
        /// Every key gets present and IsValuePresent set to true, and its value is stored as a
        /// string; a value that is not a string becomes null. Keys must be strings, or the foreach
        /// cast throws. For example, a table {"a/b": "5"} yields one entry "a/b" with value "5".
        /// </summary>
        internal SortedList ConvertHashTableToConfigKeysSortedList(Hashtable table)
        {
            SortedList sortedList = new SortedList();
            ConfigurationKeyAttributes configurationKeyAttributes;

            foreach (String key in table.Keys)
            {
                configurationKeyAttributes = new ConfigurationKeyAttributes();
                configurationKeyAttributes.present = true;
                configurationKeyAttributes.IsValuePresent = true;
                configurationKeyAttributes.value = table[key] as String;
                sortedList.Add(key, configurationKeyAttributes);
            }
            return sortedList;
        }

        /// <summary>
        /// Builds a delta of keys whose local value is set and differs from the device value. Keys
        /// with IsValuePresent false, such as placeholders added by LoadLocalConfiguration, and keys
        /// deleted from the local list are never sent. The string != operator compares values, not
        /// references.
        /// </summary>
        internal void SendNewConfig(bool reboot)
        {
            IConfigDevice configDevice = (IConfigDevice)mRalsalioDevice;
            Hashtable newConfig = new Hashtable();

            ConfigurationKeyAttributes configurationKeyAttributesDevice;
            ConfigurationKeyAttributes configurationKeyAttributesLocal;
            foreach (string key in mDeviceConfiguration.Keys)
            {
                configurationKeyAttributesDevice = mDeviceConfiguration[key] as ConfigurationKeyAttributes;
                configurationKeyAttributesLocal = mLocalConfiguration[key] as ConfigurationKeyAttributes;
                if(configurationKeyAttributesLocal != null && configurationKeyAttributesLocal.IsValuePresent && (configurationKeyAttributesDevice.value != configurationKeyAttributesLocal.value))
                {
                        newConfig.Add(key, configurationKeyAttributesLocal.value);
                }
            }

            // The log line has three semicolon-separated parts: the device name and serial number,
            // the action label, and the outcome appended below.
            string result = mRalsalioDevice.Name + " " + mRalsalioDevice.SerialNumber + ";" + mResourceManager.GetString("CONFIGURATION_MODIFICATION") + ";"; 
            // An empty delta is logged as needing no update, and the device is not contacted.
            if (newConfig.Count != 0)
            {
                if (mConfigurationPlugin.SetDeviceConfiguration(configDevice, newConfig))
                {
                    result += mResourceManager.GetString("SUCCESS");
                    mConfigurationPlugin.Result(EnumLogLevel.INFO, result);
                    // The reboot runs after a successful write and before the device list is
                    // re-read.
                    if (reboot)
                        this.Reboot(mRalsalioDevice);
                    // Only the device list is replaced with what the device now reports. The local
                    // list is kept, so the user's values stay on screen and the next send compares
                    // them against fresh device values.
                    mDeviceConfiguration = ConvertHashTableToConfigKeysSortedList(mConfigurationPlugin.GetDeviceConfiguration(configDevice));
                    OnConfigurationNotification(mDeviceConfiguration, mLocalConfiguration);
                }
                else
                {
                    result += mResourceManager.GetString("FAILED");
                    mConfigurationPlugin.Result(EnumLogLevel.ERROR, result);
                }
            }
            else
            {
                result += mResourceManager.GetString("NO_CONFIGURATIONUPDATE_REQUIRED");
                mConfigurationPlugin.Result(EnumLogLevel.INFO, result);
            }
        }

        /// <summary>
        /// The key must exist in the local list, and with instantTransfer also in the device list.
        /// Otherwise the as-cast yields null and the assignment throws a NullReferenceException.
        /// </summary>
        internal void ChangeConfigurationKey(string key, string value, bool instantTransfer)
        {
            ConfigurationKeyAttributes keyAttributes = mLocalConfiguration[key] as ConfigurationKeyAttributes;
            keyAttributes.value = value;

            if (instantTransfer)
            {
                IConfigDevice configDevice = (IConfigDevice)mRalsalioDevice;
                string result = mRalsalioDevice.Name + " " + mRalsalioDevice.SerialNumber + ";" + mResourceManager.GetString("CONFIGURATION_MODIFICATION") + ";";
                mConfigurationPlugin.SetDeviceKey(configDevice, key, value);

                keyAttributes = mDeviceConfiguration[key] as ConfigurationKeyAttributes;
                // Success is judged by reading the key back, not by the set call. For example,
                // setting "7" when the device still reports "5" logs FAILED, leaves "5" in the
                // device list and keeps "7" in the local list.
                keyAttributes.value = mConfigurationPlugin.GetDeviceKey(configDevice, key);

                if (keyAttributes.value == value)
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
            // Raised whether or not the value was transferred, so the window shows the new local
            // value in both cases.
            OnNewKeyValueNotification(key,mDeviceConfiguration,mLocalConfiguration);
        }

        /// <summary>
        /// Removes every local key that is path or lies under it. For example, "a/b" removes
        /// "a/b/c" but not "a/bc/d". Keys are collected first because a SortedList cannot be
        /// changed while it is enumerated. Only the local list changes.
        /// </summary>
        internal void DeleteConfiguration(string path)
        {
            List<object> deleteKeys = new List<object>();
            IDictionaryEnumerator enumerator = mLocalConfiguration.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if ((enumerator.Key.ToString() + "/").StartsWith(path + "/"))
                    deleteKeys.Add(enumerator.Key);
            }
            foreach (object key in deleteKeys)
            {
                mLocalConfiguration.Remove(key);
            }
            // Observers receive only the path and must remove the matching keys from their own
            // display.
            OnDeleteConfigNotification(path);
        }


        #endregion

        /// <summary>
        /// Called only from SendNewConfig after a successful write. It logs the outcome with the
        /// REBOOT label in the same three-part format.
        /// </summary>
        private void Reboot(RalsalioDevice ralsalioDevice)
        {
            IDevice device = (IDevice)ralsalioDevice;
            string result = ralsalioDevice.Name + " " + ralsalioDevice.SerialNumber + ";" + mResourceManager.GetString("REBOOT") + ";"; 
            if (mConfigurationPlugin.RebootDevice(device))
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

        #region GUI SAVE/LOAD
        internal void SaveConfig(string fileName)
        {
            // Writes the local list, which may include edits not yet sent to the device.
            mConfigurationPlugin.SaveConfigurationKeys(fileName, mLocalConfiguration);
        }

        internal void LoadLocalConfiguration(string fileName)
        {
            // Replaces the local list with the keys read from the file, discarding any unsent
            // edits.
            mLocalConfiguration = mConfigurationPlugin.LoadConfigurationKeys(fileName);

            // The two loops pad each list with empty ConfigurationKeyAttributes for keys that only
            // the other list holds. This way every key exists in both lists, and the lookups in
            // SendNewConfig and ChangeConfigurationKey find an entry. Because SendNewConfig walks
            // the device list, this padding is also what lets keys found only in the file be
            // considered for sending.
            foreach (string key in mDeviceConfiguration.Keys)
            {
                if (!mLocalConfiguration.Contains(key))
                {
                    mLocalConfiguration.Add(key, new ConfigurationKeyAttributes());
                }
            }

            foreach (string key in mLocalConfiguration.Keys)
            {
                if (!mDeviceConfiguration.Contains(key))
                {
                    mDeviceConfiguration.Add(key, new ConfigurationKeyAttributes());
                }
            }



            OnConfigurationNotification(mDeviceConfiguration, mLocalConfiguration);
        }
        #endregion


        #region Observable

        #region ConfigurationNotification
        public delegate void ConfigurationNotificationHandler(ChangeConfigurationEventArgs changeKeyEventArgs);

        public event ConfigurationNotificationHandler ConfigurationNotification;

        /// <summary>
        /// Handler exceptions are caught and shown in a message box, so a failing view does not
        /// abort the operation that raised the event. An empty key is passed because the whole
        /// configuration is sent, not a single key.
        /// </summary>
        protected void OnConfigurationNotification(SortedList configuration, SortedList localConfiguration)
        {
            if (ConfigurationNotification != null)
            {
                try
                {
                    ConfigurationNotification(new ChangeConfigurationEventArgs("", configuration, localConfiguration));
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        #region NewKeyValueNotification
        public delegate void NewKeyValueNotificationHandler(ChangeConfigurationEventArgs keyEventArgs);

        public event NewKeyValueNotificationHandler NewKeyValueNotification;

        /// <summary>
        /// Uses the same message-box handling; here the key names the one entry that changed.
        /// </summary>
        protected void OnNewKeyValueNotification(string key, SortedList configuration, SortedList localConfiguration)
        {
            if (NewKeyValueNotification != null)
            {
                try
                {
                    NewKeyValueNotification(new ChangeConfigurationEventArgs(key, configuration, localConfiguration));
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        #region DeleteConfigNotification
        public delegate void DeleteConfigNotificationHandler(DeleteEventArgs deleteEventArgs);

        public event DeleteConfigNotificationHandler DeleteConfigNotification;

        protected void OnDeleteConfigNotification(string path)
        {
            if (DeleteConfigNotification != null)
            {
                try
                {
                    DeleteConfigNotification(new DeleteEventArgs(path));
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        #region UpdateView
        /// <summary>
        /// Nothing checks for an existing subscription, so attaching the same view twice would
        /// deliver each event twice.
        /// </summary>
        public void AttachObserver(ConfigurationWindow view)
        {
            this.ConfigurationNotification += new ConfigurationNotificationHandler(view.ConfigurationUpdate);
            this.NewKeyValueNotification += new NewKeyValueNotificationHandler(view.KeyUpdate);
            this.DeleteConfigNotification += new DeleteConfigNotificationHandler(view.DeleteConfigurationUpdate);
        }

        /// <summary>
        /// Removal works with new delegate instances because delegates compare equal when their
        /// target and method match.
        /// </summary>
        public void DettachObserver(ConfigurationWindow view)
        {
            this.ConfigurationNotification -= new ConfigurationNotificationHandler(view.ConfigurationUpdate);
            this.NewKeyValueNotification -= new NewKeyValueNotificationHandler(view.KeyUpdate);
            this.DeleteConfigNotification -= new DeleteConfigNotificationHandler(view.DeleteConfigurationUpdate);
        }
        #endregion
        #endregion


        #region ObservableRalsalioDevice
        /// <summary>
        /// Once this is attached, every device notification replaces both lists.
        /// </summary>
        public void AttachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification += new RalsalioDevice.RalsalioDeviceNotificationHandler(RalsalioDeviceUpdate);
        }

        public void DettachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification -= new RalsalioDevice.RalsalioDeviceNotificationHandler(RalsalioDeviceUpdate);
        }
        
        /// <summary>
        /// Reads the full configuration straight from the notifying device, not through the plugin
        /// and not from mRalsalioDevice. It rebuilds both lists from that read, discarding any
        /// unsent local edits. The device must implement IConfigDevice, or the cast throws.
        /// </summary>
        public void RalsalioDeviceUpdate(object sender, RalsalioDeviceEventArgs args)
        {
            IConfigDevice configDevice = (IConfigDevice)args.RalsalioDevice;
            Hashtable fullConfiguration = configDevice.GetFullConfig();
            mDeviceConfiguration = ConvertHashTableToConfigKeysSortedList(fullConfiguration);
            mLocalConfiguration = ConvertHashTableToConfigKeysSortedList(fullConfiguration);
            OnConfigurationNotification(mDeviceConfiguration, mLocalConfiguration);
        }
        #endregion
    }
}
