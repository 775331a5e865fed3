/*
 * Opens a modal window for reading and setting the real-time clocks of the checked devices.
 * Execute refuses an empty selection; Initialize then stores the list and creates the window with
 * an RTCController pointing back here. It subscribes the window to both events and this manager to
 * each device, and sends every device's current time to the window. ShowDialog blocks until the
 * window closes, and CleanUp then removes every subscription and empties the list. While the
 * window is open it acts through the controller: SetDateTime writes one time to every listed
 * device and logs each outcome, and Synchronize only sends the PC's time back to the window.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Windows.Forms;

using Ralsalio.BioToolbox.PluginInterfaces;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class RTCManager : IButtonFeature
    {
        #region Variables

        // définition du name
        private string mName;

        // attributs
        // resource
        private ResourceManager mResourceManager;
        // vue
        private RTCWindow mView;
        // liste des périphériques
        private List<RalsalioDevice> mRalsalioDeviceList;
        /// <summary>
        /// Gives access to the shared device helpers and to the host log.
        /// </summary>
        private ConfigurationPlugin mConfigurationPlugin;

        #endregion
        #region Constructor and Properties

        public RTCManager(ConfigurationPlugin configurationPlugin, ResourceManager resourceManager)	        
        {
            mConfigurationPlugin = configurationPlugin;
            mResourceManager = resourceManager;

            mName = mResourceManager.GetString("DateHourFeature");

        }

        // Accesseur
        public string Name
        {
            get{ return mName; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Méthode d'exécution de la fonctionalité.
        /// </summary>
        /// <param name="checkedRalsalioDevices"></param>
        /// <param name="selectedRalsalioDevice"></param>
        public void Execute(List<RalsalioDevice> checkedRalsalioDevices, RalsalioDevice selectedRalsalioDevice)
        {
            // The localized NoDevice text is thrown as a plain Exception for the caller to report,
            // and no window is created.
            if(checkedRalsalioDevices.Count == 0)
            {
                throw new Exception(mResourceManager.GetString("NoDevice"));
            }

            // Initialize has to run before ShowDialog, because it creates mView and fills the list
            // that SetDateTime walks while the dialog is open.
            this.Initialize(checkedRalsalioDevices);

            mView.ShowDialog();

            // Runs only after the dialog has closed, so device notifications keep updating the
            // window for as long as it is shown.
            CleanUp();
        }

        public bool CanProcess(RalsalioDevice ralsalioDevice)
        {
            System.Type type = ralsalioDevice.GetType();
            // Matched by simple interface name; SetDateTime and OnRalsalioDeviceNotification then
            // cast to IRTCDevice, so only devices passing this check may be in the list.
            System.Type rtcDevice = type.GetInterface("IRTCDevice");
            if (rtcDevice == null)
            {
                return false;
            }

            return true;
        }

        private void Initialize(List<RalsalioDevice> ralsalioDeviceList)
        {
            // The list is kept by reference, not copied, so the Clear in CleanUp also empties the
            // list object that was passed to Execute.
            mRalsalioDeviceList = ralsalioDeviceList;

            // enregistrement observateur pour la maj de la date et de l'heure 
            RTCController rtcdc = new RTCController(this);

            mView = new RTCWindow(rtcdc, mResourceManager);
            AttachObserver(mView);


            foreach (RalsalioDevice ralsalioDevice in mRalsalioDeviceList)
            {
                AttachObservableRalsalioDevice(ralsalioDevice);
                // Sends each device's current clock to the window at once, without waiting for a
                // device notification.
                OnRalsalioDeviceNotification(ralsalioDevice);
            }
        }

        private void CleanUp()
        {
            foreach (RalsalioDevice ralsalioDevice in mRalsalioDeviceList)
            {
                DettachObservableRalsalioDevice(ralsalioDevice);
            }

            DettachObserver(mView);
            mRalsalioDeviceList.Clear();
        }

        internal void SetDateTime(DateTime dateTime)
        {
            string result = "";
            EnumLogLevel errorLevel;
            foreach (RalsalioDevice ralsalioDevice in mRalsalioDeviceList)
            {
                IRTCDevice rtc = (IRTCDevice)ralsalioDevice;

                // result is rebuilt for each device, so every log line covers a single device.
                // Example: a device named "Unit" with serial "42" that succeeds logs "Unit 42;"
                // followed by the TEXT_DATETIME_CHANGED text at INFO level.
                result = ralsalioDevice.Name + " " + ralsalioDevice.SerialNumber + ";";

                if (mConfigurationPlugin.SetDeviceDateTime(rtc, dateTime))
                {
                    result += mResourceManager.GetString("TEXT_DATETIME_CHANGED");
                    errorLevel = EnumLogLevel.INFO;
                }
                else
                {
                    result += mResourceManager.GetString("TEXT_DATETIME_ERROR");
                    errorLevel = EnumLogLevel.ERROR;
                }

                mConfigurationPlugin.Result(errorLevel, result);
            }
        }

        /// <summary>
        /// Raises DateTimeNotification with DateTime.Now, which gives the window the PC's local
        /// time; no device is written here.
        /// </summary>
        internal void Synchronize()
        {
            // Call the handler 
            OnDateTimeNotification();
        }

        #endregion
        #region Notification

        /************************************************************
         * Notification de la liste des périphériques à l'observeur *
         ************************************************************/

        
        public delegate void ralsalioDeviceListNotificationHandler(DateTimeEventArgs dataTimeEventArgs);
        public event ralsalioDeviceListNotificationHandler ralsalioDeviceListNotification;
        private void OnRalsalioDeviceNotification(RalsalioDevice ralsalioDevice)
        {
            //On affiche l'heure et la date du device dont on a changé l etat de connexion

            //Si le device a changé d'état de connexion on recupère sa date et son heure
            IRTCDevice rtcDevice = (IRTCDevice)ralsalioDevice;

            DateTime currentTime = mConfigurationPlugin.GetDeviceDateTime(rtcDevice);

            //la date est nulle si le device n'est pas present
            string timeStr;
            // A default DateTime is what GetDeviceDateTime returns after a DeviceException, so it
            // marks an unreachable device. The NO_TIME text is then both logged as an error and
            // shown in place of a time.
            if (currentTime == new DateTime())
            {
                timeStr = mResourceManager.GetString("NO_TIME");
                mConfigurationPlugin.Result(EnumLogLevel.ERROR, timeStr);

            }
            else
            {
                // ToString with no format uses the current culture's date and time pattern.
                timeStr = currentTime.ToString();
            }

            // On avertie l'observeur
            if (ralsalioDeviceListNotification != null)
            {
                // An exception from the window's handler is shown in a message box and not
                // rethrown, so one failing update does not stop the loop in Initialize.
                try
                {
                    ralsalioDeviceListNotification(new DateTimeEventArgs(timeStr, ralsalioDevice.Name, ralsalioDevice.SerialNumber));
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }




        /*****************************
         * Notification à l'observeur    *
         *****************************/
        public delegate void DateTimeNotificationHandler(DateTime dateTime);
        public event DateTimeNotificationHandler DateTimeNotification;
        private void OnDateTimeNotification()
        {
            // On avertie l'observeur
            if (DateTimeNotification != null)
            {
                try
                {
                    DateTimeNotification(DateTime.Now);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        #region Attach and Detach Observers

        // observateur
        private void AttachObserver(RTCWindow view)
        {
            this.ralsalioDeviceListNotification += new ralsalioDeviceListNotificationHandler(view.RalsalioDeviceUpdate);
            this.DateTimeNotification += new DateTimeNotificationHandler(view.DateTimeUpdate);
        }
        private void DettachObserver(RTCWindow view)
        {
            // Removing a new delegate works because delegate equality compares target and method,
            // so this detaches the handlers added in AttachObserver.
            this.ralsalioDeviceListNotification -= new ralsalioDeviceListNotificationHandler(view.RalsalioDeviceUpdate);
            this.DateTimeNotification -= new DateTimeNotificationHandler(view.DateTimeUpdate);
        }

        // Observable
        private void AttachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification += new RalsalioDevice.RalsalioDeviceNotificationHandler(this.RalsalioDeviceUpdate);
        }

        private void DettachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification -= new RalsalioDevice.RalsalioDeviceNotificationHandler(this.RalsalioDeviceUpdate);
        }

        /// <summary>
        /// Any notification from a watched device, such as a change in its connection state, makes
        /// its clock be read again and sent to the window.
        /// </summary>
        private void RalsalioDeviceUpdate(object sender, RalsalioDeviceEventArgs args)
        {
            OnRalsalioDeviceNotification(args.RalsalioDevice);
        }



        #endregion
    }
}
