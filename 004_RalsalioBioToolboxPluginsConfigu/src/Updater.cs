/*
 * Runs a firmware-style update on a single checked device through a modal UpdaterWindow. Execute
 * calls Initialize, which wires the window to this object's result and device events and
 * subscribes to the device's own notification. It then blocks in ShowDialog, and CleanUp removes
 * those subscriptions once the dialog closes. While the dialog is open, the window's controller
 * calls Update. Update stores the file paths and reboot flag in fields and starts a thread running
 * UpdateProcessing. That thread calls the plugin's UpdateDevice, reboots on success if asked, logs
 * through the plugin and pushes result lines back to the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;
using Ralsalio.BioToolbox.PluginInterfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.Windows.Threading;

/// <summary>
/// Plugin definition
/// </summary>
namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// Update feature of the plugin
    /// </summary>
    public class Updater : IButtonFeature, IFeature
    {

  private string mName;

  private UpdaterWindow mUpdaterWindow;

  /// <summary>
  /// The one device chosen in Execute, shared by Initialize, CleanUp, UpdateProcessing and Reboot.
  /// </summary>
  private RalsalioDevice mRalsalioDevice;

  private ResourceManager mResourceManager;

  /// <summary>
  /// These three fields pass Update's arguments to the worker thread. They are written before
  /// Thread.Start, so the new thread sees the values of that call.
  /// </summary>
  private string mResultFileThread;

  private string mLoadFileThread;

  private bool mRebootThread;

  private ConfigurationPlugin mConfigurationPlugin;

        public Updater(ConfigurationPlugin configurationPlugin, ResourceManager resourceManager)
        {
            this.mConfigurationPlugin = configurationPlugin;
            this.mResourceManager = resourceManager;
            mName = mResourceManager.GetString("UPDATER_FEATURE");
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
        public void Execute(List<RalsalioDevice> checkedRalsalioDevices,RalsalioDevice selectedRalsalioDevice)
        {
            if (checkedRalsalioDevices.Count == 0)
            {
                throw new Exception(mResourceManager.GetString("NoDevice"));
            }

            // Exactly one device is accepted. An empty list and a list of several devices each
            // raise an exception with a localized message.
            if (checkedRalsalioDevices.Count > 1)
            {
                throw new Exception(mResourceManager.GetString("OnlyOneDevice"));
            }
            Initialize(checkedRalsalioDevices[0]);
            // ShowDialog blocks until the window closes. Any update started from the window runs
            // during this call, and CleanUp only follows afterwards.
            mUpdaterWindow.ShowDialog();
            CleanUp();

        }

        //IButtonFeature interface use to display Update button in the device name combobox in Toolbox
        /// <summary>
        /// Test if it is possible to process selected morphodevice with a plugin
        /// </summary>
        /// <param name="ralsalioDevice">Current ralsalio device</param>
        /// <returns>True if possible</returns>
        public bool CanProcess(RalsalioDevice ralsalioDevice)
        {
            System.Type deviceType = ralsalioDevice.GetType();

            // The interface is looked up by simple name among those the runtime type implements. A
            // device type without an interface named IUpdateDevice is reported as not processable.
            System.Type iUpdateDevice = deviceType.GetInterface("IUpdateDevice");
            if (iUpdateDevice == null)
                { return false; }
            else
                { return true; }
        }

        # region private methods

        //Initialize the plugin
        private void Initialize(RalsalioDevice ralsalioDevice)
        {
            mRalsalioDevice = ralsalioDevice;

            // The controller receives this Updater, which is how the window's update request
            // reaches Update.
            UpdaterController controller = new UpdaterController(this);

            // create the window
            mUpdaterWindow = new UpdaterWindow(controller,mResourceManager);
            // Attach the observer to the subject
 
            AttachObserver(mUpdaterWindow);
            // Raised after the window is attached, so its device label is filled before the dialog
            // opens. It also comes before the device subscription, so later device changes reach
            // the window through RalsalioDeviceUpdate.
            OnRalsalioDeviceNotify(mRalsalioDevice);

            AttachObservableRalsalioDevice(mRalsalioDevice);
        }
        
        //clean up the plugin objects
        private void CleanUp()
        {
            DettachObservableRalsalioDevice(mRalsalioDevice);
            DettachObserver(mUpdaterWindow);
        }

        /// <summary>
        /// Runs on the update thread; any exception, including a failed cast to IUpdateDevice,
        /// ends in a message box instead of escaping.
        /// </summary>
        private void UpdateProcessing()
        {
            try
            {
                IUpdateDevice iUpdaterRalsalioDevice = (IUpdateDevice)mRalsalioDevice;

                bool result = mConfigurationPlugin.UpdateDevice(iUpdaterRalsalioDevice, mLoadFileThread, mResultFileThread);

                // Builds a line such as "<long time> <UPDATE text> : <SUCCESS text>". The
                // timestamp is taken after UpdateDevice returns, so it marks when the update
                // finished.
                string resultString = DateTime.Now.ToLongTimeString() + " " + mResourceManager.GetString("UPDATE") + " : ";
                EnumLogLevel logresult;
                if (result)
                {
                    resultString += mResourceManager.GetString("SUCCESS");
                    logresult = EnumLogLevel.INFO;

                    // A reboot only follows a successful update, and only when the reboot box was
                    // checked. Its own result line is therefore sent before the update line below.
                    if (mRebootThread)
                    {
                        Reboot(mRalsalioDevice);
                    }
                }
                else 
                {
                    resultString += mResourceManager.GetString("FAILED");
                    logresult = EnumLogLevel.ERROR;
                }

                // The result is logged through the plugin first and then shown in the window. Both
                // calls run on this worker thread; the window marshals to its dispatcher.
                mConfigurationPlugin.Result(logresult, resultString);
                OnResultNotify(resultString);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        // Called by the controller
        internal void Update(string loadFile, string resultFile, bool reboot)
        {
            mLoadFileThread = loadFile;
            mResultFileThread = resultFile;
            mRebootThread = reboot;

            // This line is pushed synchronously from the calling thread, before the worker starts.
            // It always appears before any result line.
            OnResultNotify(DateTime.Now.ToLongTimeString() + " " + mResourceManager.GetString("TEXT_BEGIN_UPDATE") + System.Environment.NewLine);

            // Create a thread to prevent GUI from hanging. The windows pass result lines to their
            // own dispatcher.
            Thread thread = new Thread(UpdateProcessing);
            // IsBackground stays false, so the thread keeps the process alive until the update
            // finishes, even if the window is closed.
            thread.Name = "UpdateThread";
            thread.Start();
        }

        /// <summary>
        /// Called from UpdateProcessing, so it runs on the update thread. It builds its line the
        /// same way, "&lt;time&gt; &lt;REBOOT text&gt; : SUCCESS/FAILED", logs it, and notifies the
        /// window.
        /// </summary>
        private void Reboot (RalsalioDevice ralsalioDevice)
        {
            string resultString = DateTime.Now.ToLongTimeString() + " " + mResourceManager.GetString("REBOOT") + " : ";
            EnumLogLevel logresult;
            IDevice iRalsalioDevice = (IDevice)ralsalioDevice;
            bool result = mConfigurationPlugin.RebootDevice(iRalsalioDevice);
            if (result)
            {
                logresult = EnumLogLevel.INFO;
                resultString += mResourceManager.GetString("SUCCESS");
            }
            else
            {
                logresult = EnumLogLevel.ERROR;
                resultString += mResourceManager.GetString("FAILED");
            }
            mConfigurationPlugin.Result(logresult, resultString);
            OnResultNotify(resultString);
        }

        # endregion

        # region notifications

        // Plugin Notification to mUpdaterWindow 
        public delegate void ResultNotificationHandler(string result);
        public event ResultNotificationHandler ResultNotification;

        /// <summary>
        /// A handler exception is shown in a message box instead of propagating. A failing window
        /// handler therefore cannot abort UpdateProcessing or Update.
        /// </summary>
        protected void OnResultNotify(string result)
        {
            if (ResultNotification != null)
            {
                try
                {
                    ResultNotification(result);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
        }

        // Ralsalio Device Notification to mUpdaterWindow 
        public delegate void ralsalioDeviceListNotificationHandler(DeviceEventArgs deviceEventArgs);
        public event ralsalioDeviceListNotificationHandler ralsalioDeviceListNotification;

        /// <summary>
        /// Flattens the device into a DeviceEventArgs holding name, version and serial number.
        /// Handler exceptions are caught here just as in OnResultNotify.
        /// </summary>
        protected void OnRalsalioDeviceNotify(RalsalioDevice ralsalioDevice)
        {
            if (ralsalioDeviceListNotification != null)
            {
                try
                {
                    ralsalioDeviceListNotification(new DeviceEventArgs(ralsalioDevice.Name, ralsalioDevice.Version, ralsalioDevice.SerialNumber));
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
        }
        # endregion

        #region Observer Section

        /// <summary>
        /// Initialize creates a new window on each Execute, so exactly one window is subscribed at
        /// a time. DettachObserver removes the same two method groups; delegates with the same
        /// target and method compare equal, so the removal matches.
        /// </summary>
        private void AttachObserver(UpdaterWindow view)
        {
            // Single Observer
            ralsalioDeviceListNotification += view.RalsalioDeviceUpdate;
            ResultNotification += view.ResultUpdate;
        }

        private void DettachObserver(UpdaterWindow view)
        {
            // Single Observer
            ralsalioDeviceListNotification -= view.RalsalioDeviceUpdate;
            ResultNotification -= view.ResultUpdate;
        }
        #endregion

        #region Observable Section

        /// <summary>
        /// The device's event holds a reference to this Updater until CleanUp removes it.
        /// </summary>
        private void AttachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification += RalsalioDeviceUpdate;
        }

        // Remove Observable
        private void DettachObservableRalsalioDevice(RalsalioDevice ralsalioDevice)
        {
            ralsalioDevice.RalsalioDeviceNotification -= RalsalioDeviceUpdate;
        }

        /// <summary>
        /// Relays device changes to the window on whatever thread the device raises them. The
        /// window's handler marshals to its UI thread.
        /// </summary>
        private void RalsalioDeviceUpdate(object sender, RalsalioDeviceEventArgs args)
        {
            OnRalsalioDeviceNotify(args.RalsalioDevice);
        }
        #endregion
        
    }
}
