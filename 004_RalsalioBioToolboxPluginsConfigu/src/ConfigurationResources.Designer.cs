namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin {
    /// <summary>
    ///   Une classe de ressource fortement typ猫e destin茅e, entre autres, 脿 la consultation des cha卯nes localis茅es.
    /// </summary>
    // Cette classe a 茅t茅 g茅n茅r茅e automatiquement par la classe StronglyTypedResourceBuilder
    // classe via un g茅n茅rateur d'outils, comme ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez le fichier .ResX, puis ex茅cutez ResGen
    // avec l'option /str ou red茅marrez VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ConfigurationResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ConfigurationResources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilis茅e par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralsalio.BioToolbox.Plugins.ConfigurationPlugin.ConfigurationResources", typeof(ConfigurationResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propri茅t茅 CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources effectu茅es 脿 l'aide de cette classe de ressource fortement typ茅e.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Valider des modifications.
        /// </summary>
        public static string ACCEPT_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("ACCEPT_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Administration.
        /// </summary>
        public static string AdministrationFeature {
            get {
                return ResourceManager.GetString("AdministrationFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Tous les fichiers (*.*)|*.*.
        /// </summary>
        public static string ALLFILES_TEXT {
            get {
                return ResourceManager.GetString("ALLFILES_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Annuler.
        /// </summary>
        public static string CANCEL_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("CANCEL_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 CANCEL.
        /// </summary>
        public static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Configuration.
        /// </summary>
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Configuration a chang茅.
        /// </summary>
        public static string CONFIGURATION_MODIFICATION {
            get {
                return ResourceManager.GetString("CONFIGURATION_MODIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Date/Heure.
        /// </summary>
        public static string DateHourFeature {
            get {
                return ResourceManager.GetString("DateHourFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Date.
        /// </summary>
        public static string DateLabel {
            get {
                return ResourceManager.GetString("DateLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Supprimer.
        /// </summary>
        public static string DELETE_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("DELETE_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Descriptor.
        /// </summary>
        public static string DESCRIPTOR_FEATURE_NAME {
            get {
                return ResourceManager.GetString("DESCRIPTOR_FEATURE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Configurations du Terminal.
        /// </summary>
        public static string DEVICE_CONFIGURATION_GROUPBOX_TEXT {
            get {
                return ResourceManager.GetString("DEVICE_CONFIGURATION_GROUPBOX_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 P茅rif茅rique.
        /// </summary>
        public static string DEVICE_LABEL {
            get {
                return ResourceManager.GetString("DEVICE_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Date/Heure.
        /// </summary>
        public static string DevicesListDateHour {
            get {
                return ResourceManager.GetString("DevicesListDateHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Nom.
        /// </summary>
        public static string DevicesListName {
            get {
                return ResourceManager.GetString("DevicesListName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Serial.
        /// </summary>
        public static string DevicesListSerial {
            get {
                return ResourceManager.GetString("DevicesListSerial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Heure incorrecte.
        /// </summary>
        public static string ERROR_INVALIDTIME {
            get {
                return ResourceManager.GetString("ERROR_INVALIDTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Fermer.
        /// </summary>
        public static string EXIT_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("EXIT_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 ERROR.
        /// </summary>
        public static string FAILED {
            get {
                return ResourceManager.GetString("FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Fichiers de Configurations (*.txt)|*.txt|.
        /// </summary>
        public static string FILE_TEXT {
            get {
                return ResourceManager.GetString("FILE_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Key name.
        /// </summary>
        public static string KEYNAME_LABEL_TEXT {
            get {
                return ResourceManager.GetString("KEYNAME_LABEL_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Key value.
        /// </summary>
        public static string KEYVALUE_LABEL_TEXT {
            get {
                return ResourceManager.GetString("KEYVALUE_LABEL_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Charger un fichier.
        /// </summary>
        public static string LOAD_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("LOAD_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Charger un fichier de configurations.
        /// </summary>
        public static string LOAD_LABEL_TEXT {
            get {
                return ResourceManager.GetString("LOAD_LABEL_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Configuration du P.C. :.
        /// </summary>
        public static string LOCAL_CONFIGURATION_COLUMN_TEXT {
            get {
                return ResourceManager.GetString("LOCAL_CONFIGURATION_COLUMN_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Zone de configuration du PC.
        /// </summary>
        public static string LOCAL_CONFIGURATION_GROUPBOX_TEXT {
            get {
                return ResourceManager.GetString("LOCAL_CONFIGURATION_GROUPBOX_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Valeur ValsaRen:.
        /// </summary>
        public static string MA_CONFIGURATION_COLUMN_TEXT {
            get {
                return ResourceManager.GetString("MA_CONFIGURATION_COLUMN_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Date et Heure.
        /// </summary>
        public static string MainTitleDateHour {
            get {
                return ResourceManager.GetString("MainTitleDateHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Aucun fichier n&apos;a 茅t茅 charg茅.
        /// </summary>
        public static string MESSAGEBOX_NO_LOAD_FILE {
            get {
                return ResourceManager.GetString("MESSAGEBOX_NO_LOAD_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Modifier.
        /// </summary>
        public static string ModifyButton {
            get {
                return ResourceManager.GetString("ModifyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Nom de l&apos;op茅ration :.
        /// </summary>
        public static string NAME_COLUMN_TEXT {
            get {
                return ResourceManager.GetString("NAME_COLUMN_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Pas de mise 脿 jour de configuration.
        /// </summary>
        public static string NO_CONFIGURATIONUPDATE_REQUIRED {
            get {
                return ResourceManager.GetString("NO_CONFIGURATIONUPDATE_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Heure incorrecte.
        /// </summary>
        public static string NO_TIME {
            get {
                return ResourceManager.GetString("NO_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Pas de terminal.
        /// </summary>
        public static string NoDevice {
            get {
                return ResourceManager.GetString("NoDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Un seul terminal至 S&apos;il ne peut 锚tre d茅tect茅 automatiquement, connectez le et attendez quelques instants.
        /// </summary>
        public static string OnlyOneDevice {
            get {
                return ResourceManager.GetString("OnlyOneDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Ping.
        /// </summary>
        public static string PING {
            get {
                return ResourceManager.GetString("PING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Ping.
        /// </summary>
        public static string PingFeature {
            get {
                return ResourceManager.GetString("PingFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Lire.
        /// </summary>
        public static string READ_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("READ_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Reboot.
        /// </summary>
        public static string REBOOT {
            get {
                return ResourceManager.GetString("REBOOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Redemarrer le terminal.
        /// </summary>
        public static string REBOOT_CHECKBOX_TEXT {
            get {
                return ResourceManager.GetString("REBOOT_CHECKBOX_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Reboot.
        /// </summary>
        public static string REBOOT_FEATURE_NAME {
            get {
                return ResourceManager.GetString("REBOOT_FEATURE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Fichiers de Requ锚te (*.req)|*.req.
        /// </summary>
        public static string REQUESTFILE_TEXT {
            get {
                return ResourceManager.GetString("REQUESTFILE_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Fichiers de R茅ponse(*.ret)|*.ret|.
        /// </summary>
        public static string RESPONSEFILE_TEXT {
            get {
                return ResourceManager.GetString("RESPONSEFILE_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Sauvegarder.
        /// </summary>
        public static string SAVE_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("SAVE_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Sauvegarder le terminal COURANT dans un fichier.
        /// </summary>
        public static string SAVE_LABEL_TEXT {
            get {
                return ResourceManager.GetString("SAVE_LABEL_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 OK.
        /// </summary>
        public static string SUCCESS {
            get {
                return ResourceManager.GetString("SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Synchroniser.
        /// </summary>
        public static string SynchroButton {
            get {
                return ResourceManager.GetString("SynchroButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Debut de la mise 脿 jour de la configuration.
        /// </summary>
        public static string TEXT_BEGIN_UPDATE {
            get {
                return ResourceManager.GetString("TEXT_BEGIN_UPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 La date et l&apos;heure ont chang茅.
        /// </summary>
        public static string TEXT_DATETIME_CHANGED {
            get {
                return ResourceManager.GetString("TEXT_DATETIME_CHANGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 ERREUR SUR DATE ET HEURE.
        /// </summary>
        public static string TEXT_DATETIME_ERROR {
            get {
                return ResourceManager.GetString("TEXT_DATETIME_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Update en cours.
        /// </summary>
        public static string TEXT_PROCESSING_UPDATE {
            get {
                return ResourceManager.GetString("TEXT_PROCESSING_UPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Modifier la configuration du terminal.
        /// </summary>
        public static string TRANSFER_CHECKBOX_TEXT {
            get {
                return ResourceManager.GetString("TRANSFER_CHECKBOX_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Modifier la configuration.
        /// </summary>
        public static string UPDATE {
            get {
                return ResourceManager.GetString("UPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 UpdaterManager.
        /// </summary>
        public static string UPDATER_FEATURE {
            get {
                return ResourceManager.GetString("UPDATER_FEATURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 UpdaterManager.
        /// </summary>
        public static string UPDATER_FORM_TEXT {
            get {
                return ResourceManager.GetString("UPDATER_FORM_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Utilitaire.
        /// </summary>
        public static string Utility {
            get {
                return ResourceManager.GetString("Utility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 ChangeKey.
        /// </summary>
        public static string WINDOWTITLE_CHANGEKEY {
            get {
                return ResourceManager.GetString("WINDOWTITLE_CHANGEKEY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 脡crire.
        /// </summary>
        public static string WRITE_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("WRITE_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une cha卯ne localis茅e semblable 脿 Fichiers de Configurations XML(*.xml)|*.xml.
        /// </summary>
        public static string XMLFILES_TEXT {
            get {
                return ResourceManager.GetString("XMLFILES_TEXT", resourceCulture);
            }
        }
    }
}
