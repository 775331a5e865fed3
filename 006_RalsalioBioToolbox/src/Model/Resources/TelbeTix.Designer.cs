namespace Ralsalio.BioToolbox.Model.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TelbeTix {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TelbeTix() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralsalio.BioToolbox.Model.Resources.TelbeTix", typeof(TelbeTix).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ABOUT_SOFTWAREDESCRIPTION {
            get {
                return ResourceManager.GetString("ABOUT_SOFTWAREDESCRIPTION", resourceCulture);
            }
        }

        public static string ACTUAL_VERSION {
            get {
                return ResourceManager.GetString("ACTUAL_VERSION", resourceCulture);
            }
        }

        public static string ADDRESS {
            get {
                return ResourceManager.GetString("ADDRESS", resourceCulture);
            }
        }

        public static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }

        public static string CHECKALLDEVICES_CHECKBOX {
            get {
                return ResourceManager.GetString("CHECKALLDEVICES_CHECKBOX", resourceCulture);
            }
        }

        public static string CIRCULAR_DEPENDENCY {
            get {
                return ResourceManager.GetString("CIRCULAR_DEPENDENCY", resourceCulture);
            }
        }

        public static string CONNECT {
            get {
                return ResourceManager.GetString("CONNECT", resourceCulture);
            }
        }

        public static string CONNECTION_INFORMATION {
            get {
                return ResourceManager.GetString("CONNECTION_INFORMATION", resourceCulture);
            }
        }

        public static string DEVICE {
            get {
                return ResourceManager.GetString("DEVICE", resourceCulture);
            }
        }

        public static string DEVICE_ALREADY_EXIST {
            get {
                return ResourceManager.GetString("DEVICE_ALREADY_EXIST", resourceCulture);
            }
        }

        public static string DEVICE_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("DEVICE_CONNECTION_ERROR", resourceCulture);
            }
        }

        public static string DEVICE_CONNECTION_FORM_TEXT {
            get {
                return ResourceManager.GetString("DEVICE_CONNECTION_FORM_TEXT", resourceCulture);
            }
        }

        public static string DEVICE_NOT_FOUND_ERROR {
            get {
                return ResourceManager.GetString("DEVICE_NOT_FOUND_ERROR", resourceCulture);
            }
        }

        public static string ERASE_LOGS {
            get {
                return ResourceManager.GetString("ERASE_LOGS", resourceCulture);
            }
        }

        public static string ERRORMESSAGE_INVALID_IP_ADDRESS {
            get {
                return ResourceManager.GetString("ERRORMESSAGE_INVALID_IP_ADDRESS", resourceCulture);
            }
        }

        public static string ERRORMESSAGE_INVALID_IPV4_ADDRESS {
            get {
                return ResourceManager.GetString("ERRORMESSAGE_INVALID_IPV4_ADDRESS", resourceCulture);
            }
        }

        public static string ERRORMESSAGE_INVALID_TIMEOUT {
            get {
                return ResourceManager.GetString("ERRORMESSAGE_INVALID_TIMEOUT", resourceCulture);
            }
        }

        public static string ERRORMESSAGE_NO_PORT {
            get {
                return ResourceManager.GetString("ERRORMESSAGE_NO_PORT", resourceCulture);
            }
        }

        public static string FEATURE_NOT_EXIST_ERROR {
            get {
                return ResourceManager.GetString("FEATURE_NOT_EXIST_ERROR", resourceCulture);
            }
        }

        public static string FILE {
            get {
                return ResourceManager.GetString("FILE", resourceCulture);
            }
        }

        public static string HELP {
            get {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }

        public static string HOME_TABITEM {
            get {
                return ResourceManager.GetString("HOME_TABITEM", resourceCulture);
            }
        }

        public static string LABEL_SECONDS {
            get {
                return ResourceManager.GetString("LABEL_SECONDS", resourceCulture);
            }
        }

        public static string LABEL_TIMEOUT {
            get {
                return ResourceManager.GetString("LABEL_TIMEOUT", resourceCulture);
            }
        }

        public static string LOAD_DEPENDENCY_ERROR {
            get {
                return ResourceManager.GetString("LOAD_DEPENDENCY_ERROR", resourceCulture);
            }
        }

        public static string LOAD_SUCCESSFULL {
            get {
                return ResourceManager.GetString("LOAD_SUCCESSFULL", resourceCulture);
            }
        }

        public static string MainTitle {
            get {
                return ResourceManager.GetString("MainTitle", resourceCulture);
            }
        }

        public static System.Drawing.Icon MBTB {
            get {
                object obj = ResourceManager.GetObject("MBTB", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon Ralsalio {
            get {
                object obj = ResourceManager.GetObject("Ralsalio", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }

        public static string NEW {
            get {
                return ResourceManager.GetString("NEW", resourceCulture);
            }
        }

        public static string PARAM {
            get {
                return ResourceManager.GetString("PARAM", resourceCulture);
            }
        }

        public static string PLUGIN_LOAD_ERROR {
            get {
                return ResourceManager.GetString("PLUGIN_LOAD_ERROR", resourceCulture);
            }
        }

        public static string PORT {
            get {
                return ResourceManager.GetString("PORT", resourceCulture);
            }
        }

        public static string QUIT {
            get {
                return ResourceManager.GetString("QUIT", resourceCulture);
            }
        }

        public static System.Drawing.Icon Zalsazo {
            get {
                object obj = ResourceManager.GetObject("Zalsazo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string SCAN {
            get {
                return ResourceManager.GetString("SCAN", resourceCulture);
            }
        }

        public static string SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("SERIAL_NUMBER", resourceCulture);
            }
        }

        public static string SETTINGS {
            get {
                return ResourceManager.GetString("SETTINGS", resourceCulture);
            }
        }

        public static string STR_MENU_HELP_ABOUT {
            get {
                return ResourceManager.GetString("STR_MENU_HELP_ABOUT", resourceCulture);
            }
        }

        public static string STR_MENU_HELP_USERGUIDE {
            get {
                return ResourceManager.GetString("STR_MENU_HELP_USERGUIDE", resourceCulture);
            }
        }

        public static string STR_MENU_LANGUAGE {
            get {
                return ResourceManager.GetString("STR_MENU_LANGUAGE", resourceCulture);
            }
        }

        public static string TCP_IP {
            get {
                return ResourceManager.GetString("TCP_IP", resourceCulture);
            }
        }

        public static string TEXT_DEVICESLIST_ADDRESS {
            get {
                return ResourceManager.GetString("TEXT_DEVICESLIST_ADDRESS", resourceCulture);
            }
        }

        public static string TX_CONTACTLESSVERSION {
            get {
                return ResourceManager.GetString("TX_CONTACTLESSVERSION", resourceCulture);
            }
        }

        public static string TX_FW_VERSION {
            get {
                return ResourceManager.GetString("TX_FW_VERSION", resourceCulture);
            }
        }

        public static string TX_NAME {
            get {
                return ResourceManager.GetString("TX_NAME", resourceCulture);
            }
        }

        public static string TX_PN {
            get {
                return ResourceManager.GetString("TX_PN", resourceCulture);
            }
        }

        public static string TX_READERTYPE {
            get {
                return ResourceManager.GetString("TX_READERTYPE", resourceCulture);
            }
        }

        public static string TX_SN {
            get {
                return ResourceManager.GetString("TX_SN", resourceCulture);
            }
        }

        public static string TX_TYPE {
            get {
                return ResourceManager.GetString("TX_TYPE", resourceCulture);
            }
        }

        public static string USB {
            get {
                return ResourceManager.GetString("USB", resourceCulture);
            }
        }

        public static string VALUE {
            get {
                return ResourceManager.GetString("VALUE", resourceCulture);
            }
        }

        public static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }

        public static string VERSION_DEPENDENCY_ERROR {
            get {
                return ResourceManager.GetString("VERSION_DEPENDENCY_ERROR", resourceCulture);
            }
        }

        public static string WAITING_VERSION {
            get {
                return ResourceManager.GetString("WAITING_VERSION", resourceCulture);
            }
        }
    }
}
