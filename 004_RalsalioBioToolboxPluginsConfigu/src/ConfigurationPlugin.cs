/*
 * Registers six device features with the host and supplies the device operations they call back
 * into. Register stores the host, then builds each feature with this plugin and one shared
 * resource manager. Five features go into the button list and DeviceInfos into the tab list, and
 * DeviceInfos is also subscribed to the host's selection and check changes. Each device helper
 * wraps one interface call and turns a DeviceException into a neutral value: false, an empty
 * table, an empty string or a default DateTime. SaveConfigurationKeys and LoadConfigurationKeys
 * write and read configuration key lists in one XML layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using System.Text;

using Ralsalio.BioToolbox.PluginInterfaces;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class ConfigurationPlugin : IPlugin
    {
        #region Variables

        // Plugin
        private IPluginHost mPluginHost;
        /// <summary>
        /// Defaults to "ConfigurationPlugin" in the constructor; the public setter lets the host
        /// overwrite it.
        /// </summary>
        private string mName;
        private List<IButtonFeature> mButtonFeatures;
        private List<ITabItemFeature> mTabItemFeatures;
        /// <summary>
        /// Reads the ConfigurationResources resources embedded in this assembly; this one instance
        /// is handed to every feature, so all their localized strings come from the same source.
        /// </summary>
        private ResourceManager mResourceManager;

        // Fonctionnalités
        private Ping mPingFeature;
        /// <summary>
        /// The feature fields are filled only by Initialize and stay null until Register has been
        /// called.
        /// </summary>
        private Reboot mRebootFeature;
        private RTCManager mRTCFeature;
        private ConfigurationAdministrator mConfigFeature;
        private Updater mUpdaterFeature;
        private DeviceInfos mDeviceInfos;

        #endregion
        #region Constructor & Properties

        public ConfigurationPlugin()
        {
            mName = "ConfigurationPlugin";

            mPluginHost = null;
            mButtonFeatures = new List<IButtonFeature>();
            mTabItemFeatures = new List<ITabItemFeature>();
            mResourceManager = new ResourceManager("Ralsalio.BioToolbox.Plugins.ConfigurationPlugin.ConfigurationResources", Assembly.GetExecutingAssembly());
        }

        public IPluginHost PluginHost
        {
            get{ return mPluginHost; }
            set{ mPluginHost = value; }
        }

        public string Name
        {
            get{ return mName; }
            set{ mName = value; }
        }

        public List<IButtonFeature> ButtonFeatureList
        {
            get { return mButtonFeatures; }
        }

        public List<ITabItemFeature> TabItemFeatureList
        {
            get { return mTabItemFeatures; }
        }
        #endregion

        /// <summary>
        /// The host must be stored before Initialize runs, since every AddFeature and observer call
        /// there goes through mPluginHost; the lists are never cleared, so calling Register again
        /// adds a second set of features.
        /// </summary>
        public void Register(IPluginHost pluginHost)
        {
            mPluginHost = pluginHost;
            Initialize();
        }

        private void Initialize()
        {
            // Ping
            mPingFeature = new Ping(this, mResourceManager);
            mButtonFeatures.Add(mPingFeature);
            // Ping and Reboot are added with an empty category string, while the next three
            // features are grouped under the localized "Configuration" label.
            mPluginHost.AddFeature(mPingFeature, "");

            // Reboot 
            mRebootFeature = new Reboot(this, mResourceManager);
            mButtonFeatures.Add(mRebootFeature);
            mPluginHost.AddFeature(mRebootFeature, "");

            // RTC Management (synchronization and modification dateTime) 
            mRTCFeature = new RTCManager(this, mResourceManager);
            mButtonFeatures.Add(mRTCFeature);
            mPluginHost.AddFeature(mRTCFeature, mResourceManager.GetString("Configuration"));

            // Configuration Administrator 
            mConfigFeature = new ConfigurationAdministrator(this, mResourceManager);
            mButtonFeatures.Add(mConfigFeature);
            mPluginHost.AddFeature(mConfigFeature, mResourceManager.GetString("Configuration"));
            
            // Update 
            mUpdaterFeature = new Updater(this, mResourceManager);
            mButtonFeatures.Add(mUpdaterFeature);
            mPluginHost.AddFeature(mUpdaterFeature, mResourceManager.GetString("Configuration"));

            // Information about devices 
            mDeviceInfos = new DeviceInfos(this, mResourceManager);
            mTabItemFeatures.Add(mDeviceInfos);
            // DeviceInfos goes through the single-argument AddFeature overload, as a tab item
            // rather than a button.
            mPluginHost.AddFeature(mDeviceInfos);
            
            // Attaching observers 
            mPluginHost.AttachSelectedDeviceChangedObserver(new SelectedDeviceChangedNotificationHandler(mDeviceInfos.SelectedDeviceChanged));
            mPluginHost.AttachCheckedDevicesChangedObserver(new CheckedDevicesChangedNotificationHandler(mDeviceInfos.CheckedDevicesChanged));
        }

        /// <summary>
        /// Lets features such as RTCManager send result lines to the host log; it needs Register to
        /// have set the host first.
        /// </summary>
        internal void Result(EnumLogLevel level, string data)
        {
            mPluginHost.Log(level, data);
        }

        /// <summary>
        /// The device counts as reachable when IsConnected completes without a DeviceException; its
        /// return value is ignored, and exceptions of any other type reach the caller.
        /// </summary>
        public bool PingDevice(IDevice device)
        {
            try
            {
                device.IsConnected();
                return true;
            }
            catch(DeviceException)
            {                
                return false;
            }
        }

        public bool RebootDevice(IDevice device)
        {
            try
            {
                device.Reboot();
                return true;
            }
            catch (DeviceException)
            {
                return false;
            }
        }

        public bool UpdateDevice(IUpdateDevice updateDevice, string loadFile, string resultFile)
        {

            try
            {
                updateDevice.Update(loadFile, resultFile);
                return true;
            }
            catch (DeviceException)
            {
                return false;
            }
        }

        public DateTime GetDeviceDateTime(IRTCDevice rtcDevice)
        {
            try
            {
                return rtcDevice.GetDateTime();
            }
            catch (DeviceException)
            {
                // new DateTime() is DateTime.MinValue (year 1, midnight). RTCManager compares
                // against this exact value to detect a failed read, so a device clock that really
                // reads that instant looks the same.
                DateTime noTime = new DateTime();
                return noTime;
            }
        }

        public bool SetDeviceDateTime(IRTCDevice rtcDevice, DateTime dateTime)
        {
            try
            {
                rtcDevice.SetDateTime(dateTime);
                return true;
            }
            catch (DeviceException)
            {
                return false;
            }
            
        }

        /// <summary>
        /// The whole table is pushed in one SetFullConfig call; false tells only that a
        /// DeviceException occurred, not which key caused it.
        /// </summary>
        public bool SetDeviceConfiguration(IConfigDevice configDevice, Hashtable localConfiguration)
        {
            try
            {
                // Application de la configuration locale
                configDevice.SetFullConfig(localConfiguration);
            }
            catch(DeviceException)
            {
                // Erreur
                return false;
            }

            // Pas d'erreur
            return true;
        }

        /// <summary>
        /// An empty result looks the same whether the read failed or the device reported no keys.
        /// </summary>
        public Hashtable GetDeviceConfiguration(IConfigDevice configDevice)
        {
            try
            {
                // Lecture de la configuration du device
                return configDevice.GetFullConfig();
            }
            catch (DeviceException)
            {
                // Erreur - renvoi table vide
                return new Hashtable();
            }
        }

        /// <summary>
        /// Writes CONFIGURATION (TYPE="apply", VERSION="1"), then CONFIG_MA (NUMBER_KEYS = entry
        /// count), then one KEY per entry, which is the layout LoadConfigurationKeys reads back.
        /// SortedList enumerates by key, so the KEY elements come out in sorted key order, and each
        /// value is read as a ConfigurationKeyAttributes.
        /// </summary>
        public void SaveConfigurationKeys(string fileName, SortedList configuration)
        {
            // Creates or overwrites the file at once; the finally block closes the writer even
            // when writing throws part way.
            XmlTextWriter mXMLfileWriter = new XmlTextWriter(fileName, Encoding.UTF8);
            try
            {
	        mXMLfileWriter.WriteStartDocument();
	        mXMLfileWriter.WriteStartElement("CONFIGURATION");
	        int nbconf = configuration.Count;
	        mXMLfileWriter.WriteAttributeString("TYPE", "apply");
	        mXMLfileWriter.WriteAttributeString("VERSION", "1");
	        mXMLfileWriter.WriteStartElement("CONFIG_MA");
	        // Example: a list of three keys gives NUMBER_KEYS="3"; the loader ignores this count
	        // and reads every KEY child it finds.
	        mXMLfileWriter.WriteAttributeString("NUMBER_KEYS",nbconf.ToString());

            IDictionaryEnumerator i = configuration.GetEnumerator();
            ConfigurationKeyAttributes key;

            // Configuration :
	        while(i.MoveNext())	{
		        mXMLfileWriter.WriteStartElement("KEY");
		        mXMLfileWriter.WriteAttributeString("NAME",i.Key.ToString());
                key = (i.Value as ConfigurationKeyAttributes);
                // PRESENT is always written, but TYPE and VALUE appear only when their flags are
                // set, so the value text of a key with IsValuePresent false is not saved.
                if (key.present)
                {
                    mXMLfileWriter.WriteAttributeString("PRESENT", "true");
                }
                else
                {
                    mXMLfileWriter.WriteAttributeString("PRESENT", "false");
                }
                if (key.IsTypePresent)
                {
                    mXMLfileWriter.WriteAttributeString("TYPE", key.type);
                }
                if (key.IsValuePresent)
                {
                    mXMLfileWriter.WriteAttributeString("VALUE", key.value);
                }
                mXMLfileWriter.WriteEndElement();
	        }
	        mXMLfileWriter.WriteEndElement();
	        mXMLfileWriter.WriteEndElement();
	        mXMLfileWriter.WriteEndDocument();
            }
            finally
            {
	        mXMLfileWriter.Close();
            }

        }

        /// <summary>
        /// Keys are read only from a root CONFIGURATION element whose TYPE is "apply" or "verify".
        /// Any other type gives an empty list, as does a file with no CONFIG_MA or KEY elements,
        /// and malformed XML or a missing file makes Load throw to the caller.
        /// </summary>
        public SortedList LoadConfigurationKeys(string fileName)
        {
            SortedList configuration = new SortedList();

            // chargement du fichier XML de configuration
	        XmlDocument XMLConfig = new XmlDocument();
	        // With no resolver, external DTDs and entities referenced by the file are not fetched
	        // during Load.
	        XMLConfig.XmlResolver = null;
	        XMLConfig.Load(fileName);

	        // recherche des cles de configuration contenues dans le xml
	        foreach(XmlNode configurationNode in XMLConfig.ChildNodes)
	        {
		        if(configurationNode.Name == "CONFIGURATION")
		        {
			        if((configurationNode.Attributes["TYPE"].Value == "apply")||(configurationNode.Attributes["TYPE"].Value == "verify"))
			        {
				        foreach(XmlNode configMaNode in configurationNode.ChildNodes)
				        {
					        if(configMaNode.Name == "CONFIG_MA")
					        {								
						        foreach(XmlNode keyNode in configMaNode.ChildNodes)
						        {
							        if(keyNode.Name == "KEY")
							        {
                                        // Any failure on one KEY, such as a missing NAME or
                                        // PRESENT attribute or a name already added, is swallowed
                                        // by the empty catch, so that key is skipped and loading
                                        // goes on. For duplicate names the first occurrence wins,
                                        // because SortedList.Add throws on an existing key.
                                        try
                                        {
                                            string keyName = keyNode.Attributes["NAME"].Value;
                                            //on supprime le "/" existant éventuellement en début de nom (bug connu dans les xml 1.x)
                                            if (keyName.StartsWith("/"))
                                            {
                                                keyName = keyName.Substring(1);
                                            }
                                    ConfigurationKeyAttributes key = new ConfigurationKeyAttributes();
								            // Only the exact text "true" marks a key as present;
								            // "True" or any other value is read as absent, and
								            // then VALUE and TYPE are not read at all.
								            if(keyNode.Attributes["PRESENT"].Value == "true")
								            {
									            key.present = true;
                                                try
                                                {
                                                    // For a missing attribute the indexer returns null,
                                                    // so .Value throws and the catch records the flag as
                                                    // false instead of dropping the key.
                                                    key.value = keyNode.Attributes["VALUE"].Value;
                                                    key.IsValuePresent = true;
                                                }
                                                catch
                                                {
                                                    key.IsValuePresent = false;
                                                }
                                                try
                                                {
                                                    key.type = keyNode.Attributes["TYPE"].Value;
                                                    key.IsTypePresent = true;
                                                }
                                                catch
                                                {
                                                    key.IsTypePresent = false;
                                                }
								            }
								            else
								            {
									            key.present = false;
								            }
								            // Example: NAME="/a" and NAME="a" both become "a", so
								            // whichever of the two comes second is dropped as a
								            // duplicate.
								            configuration.Add(keyName, key);
                                        }
                                        catch { }
							        }
						        }
					        }
				        }
			        }
		        }
	        }

	        // retour de la liste de cles de configuration
	        return configuration;
        }

        /// <summary>
        /// Writes a single key; false means a DeviceException was raised.
        /// </summary>
        public bool SetDeviceKey(IConfigDevice configDevice, String key, String value)
        {
            try
            {
                configDevice.SetConfig(key, value);
                return true;
            }
            catch (DeviceException)
            {
                return false;
            }
        }

        /// <summary>
        /// An empty string comes back both for a failed read and for a key whose value really is
        /// empty.
        /// </summary>
        public String GetDeviceKey(IConfigDevice configDevice, String key)
        {
            try
            {
                return configDevice.GetConfig(key);
            }
            catch (DeviceException)
            {
                return "";
            }
        }
    }
}
