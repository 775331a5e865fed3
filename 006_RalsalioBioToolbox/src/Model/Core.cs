using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Layout;
using log4net.Appender;
using log4net.Core;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Resources;

using Ralsalio.BioToolbox.Controller;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.ValsaRenDevice;

using Ralsalio.BioToolbox.PluginInterfaces;

/// <summary>
/// Classe de type host, hébergeant les commandes de la BioToolbox.
/// </summary>
namespace Ralsalio.BioToolbox.Model
{
    /// <summary>
    /// Implémentation de l'interface IPluginHost
    /// </summary>
    public class Core : IPluginHost
    {
        #region Attributes and Constructors

        private static string PLUGINS_NAMESPACE = "Ralsalio.BioToolbox.Plugins";
        private static string CORE_NAMESPACE = "Ralsalio.BioToolbox";

        private List<Device> mDeviceList; //liste des devices présents dans la liste de devices
        private List<IPlugin> mPluginList; //liste des plugins présents dans la BioToolbox
        private List<IFeature> mFeatureList; //liste des fonctionnalités des plugins chargés

        private string mSelectedDeviceSerialNumber; //numéro de série du périphérique sélectionné

        private BioToolboxController mController; //reférence au contrôleur
        private ITelbeTixObserver mView; //référence à la view

        ResourceManager mResourceManager;

        //log
        private static ILog mLog = log4net.LogManager.GetLogger("TelbeTix");
        private MemoryAppender mMemoryAppender;
        private RollingFileAppender mRollingFileAppender;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="controller">Référence au contrôleur</param>
        /// <param name="view">Référence à la view</param>
        public Core(BioToolboxController controller, ITelbeTixObserver view)
        {
            //instanciation du resourceManager
            mResourceManager = new ResourceManager("Ralsalio.BioToolbox.Model.Resources.TelbeTix", Assembly.GetExecutingAssembly());

            // The controller gets a reference to this core before the view and the lists are set,
            // so it must not call back into the core while registering.
            controller.RegistryCore(this);
            mController = controller;

            mView = view;
            // The view's handlers are attached before InitPlugins runs. Plugins call AddFeature
            // from Register, and those notifications reach the view only if its handlers are
            // already attached.
            AttachObserver(mView);

            //instanciation de la device list
            mDeviceList = new List<Device>();
            //nouvelle liste de plugins
            mPluginList = new List<IPlugin>();
            //nouvelle liste de fonctionnalités
            mFeatureList = new List<IFeature>();

            //initialisation des appenders (fichier + memory)
            InitAppenderList();

            //récupère tous les plugins du répertoire plugin
            InitPlugins();
        }

        /// <summary>
        /// This picks up the two appenders by the names used in the log4net config file. If either
        /// name is missing from the config, the matching field stays null, and any later use of it
        /// throws.
        /// </summary>
        private void InitAppenderList()
        {
            //on charge le fichier de conf du log
            log4net.Config.XmlConfigurator.Configure();

            //on récupère les appenders du GenericAppender
            IAppender[] appenders = log4net.LogManager.GetRepository().GetAppenders();
            for (int i = 0; i < appenders.Length; i++)
            {
                if (appenders[i].Name == "MemoryAppender")
                    mMemoryAppender = appenders[i] as MemoryAppender;

                else if (appenders[i].Name == "LogFileAppender")
                    mRollingFileAppender = appenders[i] as RollingFileAppender;
            }
        }
#endregion

        /// <summary>
        /// Connexion à un device via IP. Le device est ajouté à la listbox lors de la connexion au device.
        /// </summary>
        /// <param name="ipAddress">Adresse IP du device</param>
        /// <param name="port">Port sur lequel on se connecte au device</param>
        /// <param name="timeout">Timeout de la connexion</param>
        public void ConnectMADevice(string ipAddress, Int16 port, Int16 timeout)
        {
            try
            {
                // The device handler is attached before Connect, so any update the device raises
                // while connecting is forwarded to the view.
                MADevice device = new MADevice(ipAddress, port, timeout);
                AttachObservableRalsalioDevice(device);

                //on se connecte au device
                if (device.Connect())
                {
                    Device dev = new Device(device);
                    // AddDevice throws if the serial number is already listed. The device is then
                    // closed and unhooked, and the catch below shows that message in a MessageBox.
                    try
                    {
                        AddDevice(dev);
                    }
                    catch
                    {
                        DettachObservableRalsalioDevice(device);
                        device.Close();
                        throw;
                    }
                }
                else
                {
                    MessageBox.Show(mResourceManager.GetString("DEVICE_CONNECTION_ERROR"));
                    // On a failed connection the handler is removed, so a device that was never
                    // listed cannot push updates to the view.
                    DettachObservableRalsalioDevice(device);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        #region Devices
        #region device list
        /// <summary>
        /// Serial numbers are unique within mDeviceList. A duplicate throws before anything is
        /// added.
        /// </summary>
        public void AddDevice(Device device)
        {
            //le device doit être unique en terme de numéro de série
            foreach (Device dev in mDeviceList)
            {
                if (dev.SerialNumber == device.SerialNumber)
                    throw new Exception(mResourceManager.GetString("DEVICE_ALREADY_EXIST"));
            }

            //on ajoute le device dans la listebox
            mDeviceList.Add(device);

            //on initialise les fonctionnalités du device
            foreach (IFeature plugin in mFeatureList)
            {
                if (plugin.CanProcess(device.RalsalioDevice))
                    device.AddFeature(plugin);
            }
        }
        #endregion
        #endregion
        #region Features
        /// <summary>
        /// Features are matched by exact Name, and the first match wins. An unknown name throws
        /// with a localized message.
        /// </summary>
        private IFeature GetFeatureByName(string featureName)
        {
            foreach (IFeature feature in mFeatureList)
            {
                if (feature.Name == featureName)
                {
                    return feature;
                }
            }
            throw new Exception(mResourceManager.GetString("FEATURE_NOT_EXIST_ERROR"));
        }
        #endregion
        #region get devices
        /// <summary>
        /// All or nothing: one unknown serial number makes GetDeviceBySerialNumber throw, and no
        /// partial list is returned. An empty array gives an empty list.
        /// </summary>
        private List<RalsalioDevice> GetDeviceListBySerialNumber(string[] serialNumbers)
        {
            List<RalsalioDevice> result = new List<RalsalioDevice>();
            for (int i = 0; i < serialNumbers.Length; i++)
                result.Add(GetDeviceBySerialNumber(serialNumbers[i]));
            return result;
        }
        /// <summary>
        /// Throws if no listed device has this serial number, so callers that want null must catch.
        /// </summary>
        private RalsalioDevice GetDeviceBySerialNumber(string serialNumber)
        {
            foreach (Device d in mDeviceList)
            {
                if (d.SerialNumber == serialNumber)
                {
                    return d.RalsalioDevice;
                }
            }
            throw new Exception(mResourceManager.GetString("DEVICE_NOT_FOUND_ERROR"));
        }
        #endregion
        #region Plugin

        /// <summary>
        /// Liste des fonctionnalités des plugins chargés
        /// </summary>
        public List<IFeature> FeatureList
        {
            get { return mFeatureList; }
        }

        /// <summary>
        /// La liste des plugins chargés dans la BioToolbox
        /// </summary>
        public List<IPlugin> PluginList
        {
            get { return mPluginList; }
        }

        private void InitPlugins()
        {
            FindPlugins(AppDomain.CurrentDomain.BaseDirectory + "/Plugins");
        }

        private void FindPlugins()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "/Plugins";

            //appel à la méthode FindPlugins
            FindPlugins(path);
        }

        //détecte la présence de plugins (l'utilisateur lance la détection)
        private void FindPlugins(String path)
        {
            //on vide la liste des plugins chargés
            mFeatureList.Clear();

            // Each assembly's dependency state is kept as a string. NOCHECK means not yet
            // examined, INPROGRESS means its dependencies are being walked, and OK or KO is the
            // final result.
            if (!path.Equals(String.Empty))
            {
                //on crée un dictionnaire avec le nom du plugin, son assembly et un résultat de vérification de sa liste de dépendences
                Dictionary<Assembly, string> pluginDictionary = new Dictionary<Assembly, string>();

                //on vérifie que le dossier existe
                if (Directory.Exists(path))
                {
                    //on récupère les assembly dans le dossier plugin
                    foreach (string file in Directory.GetFiles(path))
                    {
                        // The comparison is case-sensitive, so a file ending in ".DLL" is skipped.
                        if (Path.GetExtension(file) == ".dll")
                        {
                            Assembly pluginAssembly = Assembly.LoadFrom(file);
                            if (pluginAssembly != null)
                                pluginDictionary.Add(pluginAssembly, "NOCHECK");
                        }
                    }

                    try
                    {
                        //on vérifie la liste des dépendences de chaque plugin
                        CheckPluginList(pluginDictionary);

                        List<Assembly> pluginAssemblyList = new List<Assembly>(pluginDictionary.Keys);
                        foreach (Assembly pluginAssembly in pluginAssemblyList)
                        {
                            //on charge les plugins
                            LoadPlugin(pluginAssembly);
                        }

                        //on récupère le contenu des logs
                        LoggingEvent[] logs = mMemoryAppender.GetEvents();
                        for (int i = 0; i < logs.Length; i++)
                            OnLogNotify(logs[i]);
                            
                        //on vide le memoryAppender
                        mMemoryAppender.Clear();
                    }
                    catch (PluginLoadException e)
                    {
                        string logDisplay = e.Message + " : "+ Environment.NewLine;

                        //on récupère le contenu des logs
                        LoggingEvent[] logs = mMemoryAppender.GetEvents();

                        for (int i = 0; i < logs.Length; i++)
                        {
                            // The memory appender still holds every Info and Error line written
                            // during the check, so the box lists which plugin failed and why.
                            logDisplay += logs[i].MessageObject.ToString() + Environment.NewLine;
                        }
                        MessageBox.Show(logDisplay);

                        // Any plugin dependency failure ends the whole application with exit code
                        // -1.
                        Environment.Exit(-1);
                    }
                }
            }
        }

        //charge les plugins présents dans la BioToolbox
        void LoadPlugin(Assembly pluginAssembly)
        {
            // IsPublic is false for nested types, so only top-level public classes are considered.
            // The interface is matched by full name, ignoring case.
            foreach (Type pluginType in pluginAssembly.GetTypes())
            {
                //On vérifie que le type est accessible de l'extérieur et que ce n'est pas une interface
                if (pluginType.IsPublic && !pluginType.IsAbstract)
                {
                    //et qu'il implémente l'interface IPlugin
                    Type typeInterface = pluginType.GetInterface("Ralsalio.BioToolbox.PluginInterfaces.IPlugin", true);

                    //si le plugin implémente bien l'interface IPlugin
                    if (typeInterface != null)
                    {
                        // This needs a public parameterless constructor. A type whose instance
                        // does not cast to this host's IPlugin is silently skipped.
                        IPlugin plugin = Activator.CreateInstance(pluginType) as IPlugin;
                        if (plugin != null)
                        {
                            //le plugin chargé est ajouté à la liste des plugins
                            mPluginList.Add(plugin);
                            //on inscrit le plugin
                            plugin.Register(this);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The first pass resolves every assembly still at NOCHECK. A recursive check may already
        /// have settled some of them, which is why the status is tested again. The second pass
        /// fails the whole set if any one is KO.
        /// </summary>
        private void CheckPluginList(Dictionary<Assembly, string> pluginList)
        {
            List<Assembly> pluginAssemblyList = new List<Assembly>(pluginList.Keys);
            foreach (Assembly pluginAssembly in pluginAssemblyList)
            {
                if (pluginList[pluginAssembly] == "NOCHECK") //si l'on ne connaît pas encore les dépendences
                {
                    CheckPluginDependencyList(pluginList, pluginAssembly);
                }
            }
            //on vérifie que tous les plugins peuvent être chargés
            foreach (Assembly pluginAssembly in pluginAssemblyList)
            {
                if (pluginList[pluginAssembly] == "KO") //si il n'est pas correct
                {
                    throw new PluginLoadException(mResourceManager.GetString("PLUGIN_LOAD_ERROR"));
                }
            }
        }

        //vérifie la liste des dépendences pour tous les plugins
        private void CheckPluginDependencyList(Dictionary<Assembly, string> pluginList, Assembly inProgressPlugin)
        {
            //on marque cet plugin comme en cours de traitement
            pluginList[inProgressPlugin] = "INPROGRESS";

            List<Assembly> coreList = new List<Assembly>();

            // The three core assemblies are opened reflection-only from the application folder,
            // only to read their names and versions. These files must exist there, or this throws.
            Assembly pluginLoaderAssembly = Assembly.ReflectionOnlyLoadFrom(AppDomain.CurrentDomain.BaseDirectory + "/Ralsalio.BioToolbox.PluginLoader.dll");
            coreList.Add(pluginLoaderAssembly);

            Assembly ralsalioDeviceAssembly = Assembly.ReflectionOnlyLoadFrom(AppDomain.CurrentDomain.BaseDirectory + "/Ralsalio.BioToolbox.NortaVia.dll");
            coreList.Add(ralsalioDeviceAssembly);

            Assembly ralsalioDeviceInterfacesAssembly = Assembly.ReflectionOnlyLoadFrom(AppDomain.CurrentDomain.BaseDirectory + "/Ralsalio.BioToolbox.NortaVia.Interfaces.dll");
            coreList.Add(ralsalioDeviceInterfacesAssembly);

            foreach (AssemblyName reference in inProgressPlugin.GetReferencedAssemblies())
            {
                // Plugin references must be tested before core ones. The plugin namespace also
                // starts with the core namespace, so swapping the branches would send plugin
                // dependencies to the core check. References outside both namespaces are not
                // checked.
                if (reference.Name.StartsWith(PLUGINS_NAMESPACE))
                {
                    CheckPluginDependency(pluginList, inProgressPlugin, reference);
                }
                else if (reference.Name.StartsWith(CORE_NAMESPACE))
                {
                    CheckCoreDependency(pluginList, coreList, inProgressPlugin, reference);
                }
            }
            // A plugin is OK only if no dependency check marked it KO. Otherwise it stays KO.
            if (pluginList[inProgressPlugin] != "KO")
            {
                //on log l'action
                mLog.Info(mResourceManager.GetString("LOAD_SUCCESSFULL") + ";" + inProgressPlugin.GetName().Name);

                pluginList[inProgressPlugin] = "OK";
            }

        }

        /// <summary>
        /// Only references whose name matches one of the three assemblies in coreList are
        /// version-checked. Any other core-namespace reference passes without a check.
        /// </summary>
        private void CheckCoreDependency(Dictionary<Assembly, string> pluginList, List<Assembly> coreList, Assembly inProgressPlugin, AssemblyName coreDependency)
        {
            foreach (Assembly coreAssembly in coreList)
            {
                if (coreAssembly.GetName().Name == coreDependency.Name) //si c'est la bonne assembly
                {
                    if (!CheckVersion(coreDependency.Version, coreAssembly.GetName().Version))
                    {
                        // In this message, the WAITING label is followed by the version the plugin
                        // references, and the ACTUAL label by the version found on disk.
                        mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("VERSION_DEPENDENCY_ERROR") + ";" + coreDependency.Name + ";" + mResourceManager.GetString("WAITING_VERSION") + " " + coreDependency.Version + ";" + mResourceManager.GetString("ACTUAL_VERSION") + " " + coreAssembly.GetName().Version);
                        pluginList[inProgressPlugin] = "KO";
                    }
                }
            }
        }

        /// <summary>
        /// A dependency may be found, found but failed, found but still in progress (a cycle),
        /// found but not yet checked (it is checked now by recursion), or found with an
        /// incompatible version. Any of these except a clean, compatible match marks the current
        /// plugin KO.
        /// </summary>
        private void CheckPluginDependency(Dictionary<Assembly, string> pluginDictionary, Assembly inProgressPlugin, AssemblyName pluginDependency)
        {
            List<Assembly> pluginList = new List<Assembly>(pluginDictionary.Keys);
            bool found = false;
            foreach (Assembly plugin in pluginList)
            {
                if (plugin.GetName().Name == pluginDependency.Name) //si c'est la bonne assembly
                {
                    found = true;

                    // If a dependency has already failed, that failure spreads to every plugin
                    // that references it.
                    if (pluginDictionary[plugin] == "KO") //si le plugin en tête de liste a été marqué comme incorrect
                    {
                        mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("LOAD_DEPENDENCY_ERROR") + ";" + pluginDependency.Name);
                        pluginDictionary[inProgressPlugin] = "KO";
                    }
                    else if (pluginDictionary[plugin] == "INPROGRESS") //si le plugin en tête de liste est en cours de traitement (et donc suppose l'actuel en cours de traitement) il y a probablement une dépendence circulaire
                    {
                        mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("CIRCULAR_DEPENDENCY") + " " + pluginDependency.Name);
                        pluginDictionary[inProgressPlugin] = "KO";
                    }
                    else if (pluginDictionary[plugin] == "NOCHECK") //si le plugin en tête de liste n'a pas encore été vérifié
                    {
                        // This checks the dependency depth-first before judging the current
                        // plugin, so the states tested below are final for it.
                        CheckPluginDependencyList(pluginDictionary, plugin); //on vérifie sa liste de dépendences

                        if (pluginDictionary[plugin] == "KO") //si le plugin en tête de liste a été marqué comme incorrect
                        {
                            mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("LOAD_DEPENDENCY_ERROR") + ";" + pluginDependency.Name);
                            pluginDictionary[inProgressPlugin] = "KO";
                            break;
                        }
                        else if (pluginDictionary[plugin] == "INPROGRESS") //si le plugin en tête de liste est en cours de traitement (et donc suppose l'actuel en cours de traitement) il y a probablement une dépendence circulaire
                        {
                            mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("CIRCULAR_DEPENDENCY") + " " + pluginDependency.Name);
                            pluginDictionary[inProgressPlugin] = "KO";
                        }
                        else if (pluginDictionary[plugin] == "OK" && !CheckVersion(pluginDependency.Version, plugin.GetName().Version))
                        {
                            mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("VERSION_DEPENDENCY_ERROR") + ";" + pluginDependency.Name + ";" + mResourceManager.GetString("WAITING_VERSION") + " " + pluginDependency.Version + ";" + mResourceManager.GetString("ACTUAL_VERSION") + " " + plugin.GetName().Version);
                            pluginDictionary[inProgressPlugin] = "KO";
                        }
                    }
                    else if (pluginDictionary[plugin] == "OK" && !CheckVersion(pluginDependency.Version, plugin.GetName().Version))
                    {
                        mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("VERSION_DEPENDENCY_ERROR") + ";" + pluginDependency.Name + ";" + mResourceManager.GetString("WAITING_VERSION") + " " + pluginDependency.Version + ";" + mResourceManager.GetString("ACTUAL_VERSION") + " " + plugin.GetName().Version);
                        pluginDictionary[inProgressPlugin] = "KO";
                    }
                }
            }
            // A plugin-namespace reference with no matching assembly in the folder marks the
            // plugin KO.
            if (found == false)
            {
                mLog.Error(inProgressPlugin.GetName().Name + ";" + mResourceManager.GetString("MISSING_DEPENDENCY") + " " + pluginDependency.Name);
                pluginDictionary[inProgressPlugin] = "KO";
            }

        }

        //vérifie que la version d'un plugin trouvé correspond à celle attendue par le plugin
        //on considère que si la version mineure du plugin chargé est inférieure à celle attendue par un plugin (même version majeure) il n'aura pas une fonctionnalité nécessaire pour le bon fonctionnement du plugin en cours de vérification
        private bool CheckVersion(Version pluginDependencyVersion, Version moduleVersion)
        {
            // Majors must be equal, and the version found must have a minor at least as high as
            // expected. For example, if 2.3 is expected, 2.5 passes, 2.1 fails, and 3.0 fails.
            // Build and revision numbers are ignored.
            if (pluginDependencyVersion.Major != moduleVersion.Major)
                return false;
            if (pluginDependencyVersion.Minor > moduleVersion.Minor)
                return false;
            return true;
        }
        #endregion
        #region IPluginHost
        /// <summary>
        /// The feature becomes visible to devices already in the list only through AddDevice.
        /// Devices added earlier do not get it.
        /// </summary>
        public void AddFeature(IButtonFeature feature, string tabName)
        {
            mFeatureList.Add(feature);
            OnNewButtonFeatureNotify(feature.Name, tabName);
        }

        public void AddFeature(ITabItemFeature feature)
        {
            this.mFeatureList.Add(feature);
            this.OnNewTabItemFeatureNotify(feature.tabItem);
        }


        /// <summary>
        /// Returns null both when nothing is selected and when the selected serial number is no
        /// longer in the device list.
        /// </summary>
        public RalsalioDevice GiveSelectedDevice()
        {
            if (mSelectedDeviceSerialNumber == null)
            {
                return null;
            }

            try
            {
                return GetDeviceBySerialNumber(mSelectedDeviceSerialNumber);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, if any checked serial number is unknown. With nothing
        /// checked it returns an empty list.
        /// </summary>
        public List<RalsalioDevice> GiveCheckedDevices()
        {
            try
            {
                return GetDeviceListBySerialNumber(mCheckedDevicesSerialNumbers);
            }
            catch
            {
            }
            return null;
        }

        #region log
        /// <summary>
        /// The message is logged and then immediately sent to the view, together with anything else
        /// still buffered in the memory appender.
        /// </summary>
        public void Log(EnumLogLevel level, string data)
        {
            CreateLog(level, data);
            DisplayLog();
        }
        #endregion
        #region log avec appender spécifique (pas utiliser en phase de décollage)
        /// <summary>
        /// The new appender is created with threshold Off, so the general log never writes to it.
        /// Only SpecificLog switches it on, for a single message at a time.
        /// </summary>
        public void CreateFileAppender(string pattern, string fileName, bool append, string appenderName)
        {
            PatternLayout patternLayout = new PatternLayout(pattern);

            FileAppender fileAppender = new FileAppender();
            fileAppender.AppendToFile = append;
            fileAppender.File = fileName;
            fileAppender.Layout = patternLayout;
            fileAppender.Name = appenderName;
            //on le désactive par défaut
            fileAppender.Threshold = Level.Off;
            // ActivateOptions is what makes log4net apply File and AppendToFile: the file is
            // opened once here, so every SpecificLog call adds to it.
            fileAppender.ActivateOptions();

            IAppenderAttachable attacheable = LogManager.GetRepository().GetLogger("TelbeTix") as IAppenderAttachable;
            attacheable.AddAppender(fileAppender);
        }

        /// <summary>
        /// Every appender with this name is removed from the TelbeTix logger.
        /// </summary>
        public void DeleteFileAppender(string appenderName)
        {
            IAppender[] appenders = log4net.LogManager.GetRepository().GetAppenders();
            foreach (IAppender iapp in appenders)
            {
                if (iapp.Name == appenderName)
                {
                    IAppenderAttachable attacheable = LogManager.GetRepository().GetLogger("TelbeTix") as IAppenderAttachable;
                    attacheable.RemoveAppender(iapp);
                    iapp.Close();
                }
            }
        }

        /// <summary>
        /// The two standard appenders are switched off so the message goes only to the named
        /// appender. Both are switched back to All afterwards, whatever threshold they had before.
        /// </summary>
        public void SpecificLog(EnumLogLevel level, string data, string appenderName)
        {
            //on désactive le memoryAppender et le rollingFileAppender
            mMemoryAppender.Threshold = Level.Off;
            mRollingFileAppender.Threshold = Level.Off;

            //on récupère l'appender demandé par le plugin
            FileAppender appenderToActivate = new FileAppender();
            IAppender[] appenders = log4net.LogManager.GetRepository().GetAppenders();
            for (int i = 0; i < appenders.Length; i++)
            {
                if (appenders[i] != null)
                {
                    if (appenders[i].Name == appenderName)
                    {
                        appenderToActivate = appenders[i] as FileAppender;
                        //on l'active
                        appenderToActivate.Threshold = Level.All;
                        break;
                    }
                }
            }

            //on le log
            CreateLog(level, data);
            //on active le memoryAppender et le rollingFileAppender
            mMemoryAppender.Threshold = Level.All;
            mRollingFileAppender.Threshold = Level.All;

            //on désactive le fileAppender
            appenderToActivate.Threshold = Level.Off;
        }


#endregion
        /// <summary>
        /// A level that matches none of the five branches logs nothing.
        /// </summary>
        private void CreateLog(EnumLogLevel level, string data)
        {
            if (level == EnumLogLevel.DEBUG)
                mLog.Debug(data);
            else if (level == EnumLogLevel.INFO)
                mLog.Info(data);
            else if (level == EnumLogLevel.WARN)
                mLog.Warn(data);
            else if (level == EnumLogLevel.ERROR)
                mLog.Error(data);
            else if (level == EnumLogLevel.FATAL)
                mLog.Fatal(data);
        }

        /// <summary>
        /// The memory appender is emptied after each send, so every event reaches the view exactly
        /// once.
        /// </summary>
        private void DisplayLog()
        {
            LoggingEvent[] logs = mMemoryAppender.GetEvents();
            for (int i = 0; i < logs.Length; i++)
                OnLogNotify(logs[i]);
            mMemoryAppender.Clear();
        }

        //exécution de la feature pour les périphériques dont le numéro de série est checké
        public void ExecuteFeatureByName(string featureName, string[] checkedDevicesSerialNumbers)
        {
            try
            {
                IFeature feature = GetFeatureByName(featureName);
                IButtonFeature bf = feature as IButtonFeature;
                // A feature that is not an IButtonFeature, such as a tab-item feature, is silently
                // ignored here.
                if (bf != null)
                {
                    List<RalsalioDevice> listOfDevice = GetDeviceListBySerialNumber(checkedDevicesSerialNumbers);

                    RalsalioDevice selectedDevice = GiveSelectedDevice();

                    // With no device checked, the selected device is used as the only target. If
                    // nothing is selected either, Execute gets an empty list and a null selected
                    // device.
                    if (listOfDevice.Count == 0 && selectedDevice != null)
                    {
                        listOfDevice = new List<RalsalioDevice>();
                        listOfDevice.Add(selectedDevice);
                    }

                    // An unknown serial number, or any exception from the plugin, ends up in the
                    // MessageBox below.
                    bf.Execute(listOfDevice, selectedDevice);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        #endregion

        #region notifications
        #region log notifications
        public delegate void LogNotificationHandler(Object sender, LogEventArgs logEventArgs);
        public event LogNotificationHandler LogNotification;
        protected void OnLogNotify(LoggingEvent loggingEvent)
        {
            // Exceptions thrown by view handlers are caught and shown, so one bad handler does not
            // break logging or loading.
            if (LogNotification != null)
            {
                try
                {
                    LogNotification(this, new LogEventArgs(loggingEvent));
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion
        #region new feature notification
        public delegate void NewButtonFeatureNotificationHandler(Object sender, NewButtonFeatureEventArgs args);
        public event NewButtonFeatureNotificationHandler NewButtonFeatureNotification;

        protected void OnNewButtonFeatureNotify(string featureName, string onglet)
        {
            if (NewButtonFeatureNotification != null)
            {
                try
                {
                    NewButtonFeatureNotification(this, new NewButtonFeatureEventArgs(featureName,onglet));
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }


        public delegate void NewTabItemFeatureNotificationHandler(Object sender, NewTabItemFeatureEventArgs args);
        public event NewTabItemFeatureNotificationHandler NewTabItemFeatureNotification;

        protected void OnNewTabItemFeatureNotify(TabItem tabItem)
        {
            if (NewTabItemFeatureNotification != null)
            {
                try
                {
                    NewTabItemFeatureNotification(this, new NewTabItemFeatureEventArgs(tabItem));
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion
        #region selected device changed
        public event SelectedDeviceChangedNotificationHandler SelectedDeviceChangedNotification;

        /// <summary>
        /// The serial number is stored before the handlers run, so GiveSelectedDevice already sees
        /// the new value inside them.
        /// </summary>
        public void SelectedDeviceChanged(string serialNumber)
        {
            //on met à jour le device sélectionné
            mSelectedDeviceSerialNumber = serialNumber;
            //on notifie la modification
            if (SelectedDeviceChangedNotification != null)
            {
                try
                {
                    SelectedDeviceChangedNotification();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion
        #region checked devices changed
        public event CheckedDevicesChangedNotificationHandler CheckedDevicesChangedNotification;
        public  void AttachSelectedDeviceChangedObserver(SelectedDeviceChangedNotificationHandler handler)
        {
            try
            {
                this.SelectedDeviceChangedNotification += handler;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// This starts as an empty array rather than null, so GetDeviceListBySerialNumber can
        /// iterate it before any device is checked.
        /// </summary>
        private string[] mCheckedDevicesSerialNumbers = new string[0];

        /// <summary>
        /// The caller's array is stored as is, and the handlers read it through GiveCheckedDevices
        /// after it is set. A null array makes later lookups throw, and GiveCheckedDevices then
        /// returns null.
        /// </summary>
        public void CheckedDevicesChanged(string[] serialNumbers)
        {
            //on met à jour les numéros de série cochés
            mCheckedDevicesSerialNumbers = serialNumbers;
            //on notifie la modification
            if (CheckedDevicesChangedNotification != null)
            {
                try
                {
                    CheckedDevicesChangedNotification();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        public void AttachCheckedDevicesChangedObserver(CheckedDevicesChangedNotificationHandler handler)
        {
            try
            {
                this.CheckedDevicesChangedNotification += handler;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        #endregion
        #region device informations
        public delegate void DeviceInformationsNotificationHandler(Object sender, RalsalioDeviceEventArgs ralsalioDeviceEventArgs);
        public event DeviceInformationsNotificationHandler DeviceInformationsNotification;
        protected void OnDeviceInformationsChanged(RalsalioDevice ralsalioDevice)
        {
            if (DeviceInformationsNotification != null)
            {
                try
                {
                    DeviceInformationsNotification(this, new RalsalioDeviceEventArgs(ralsalioDevice));
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        #region Observer
        private void AttachObserver(ITelbeTixObserver view)
        {
            DeviceInformationsNotification += new DeviceInformationsNotificationHandler(view.DeviceInformationsUpdate);
            NewButtonFeatureNotification += new NewButtonFeatureNotificationHandler(view.AddButtonFeature);
            NewTabItemFeatureNotification += new NewTabItemFeatureNotificationHandler(view.AddTabItemFeature);
            LogNotification += new LogNotificationHandler(view.ResultUpdate);
        }
        private void DettachObserver(ITelbeTixObserver view)
        {
            // The handlers are removed by delegate equality, so a fresh delegate on the same
            // target and method removes the one added in AttachObserver.
            DeviceInformationsNotification -= new DeviceInformationsNotificationHandler(view.DeviceInformationsUpdate);
            NewButtonFeatureNotification -= new NewButtonFeatureNotificationHandler(view.AddButtonFeature);
            NewTabItemFeatureNotification -= new NewTabItemFeatureNotificationHandler(view.AddTabItemFeature);
            LogNotification -= new LogNotificationHandler(view.ResultUpdate);
        }
        private void AttachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification += new RalsalioDevice.RalsalioDeviceNotificationHandler(RalsalioDeviceUpdate);
        }
        private void DettachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification -= new RalsalioDevice.RalsalioDeviceNotificationHandler(RalsalioDeviceUpdate);
        }

        /// <summary>
        /// Every update from a connected device is passed on to the view as a DeviceInformations
        /// notification.
        /// </summary>
        private void RalsalioDeviceUpdate(object sender, RalsalioDeviceEventArgs args)
        {
            OnDeviceInformationsChanged(args.RalsalioDevice);
        }
        #endregion
        #endregion
    }
}
