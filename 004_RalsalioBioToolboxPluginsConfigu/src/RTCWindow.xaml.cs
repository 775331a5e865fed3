using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Resources;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// Fenetre principale de l'utilitaire.
    /// </summary>
    public partial class RTCWindow : Window
    {
        private BindingList<RalsalioDeviceRTCBindingListElement> _RalsalioDeviceRTCBindingList = new BindingList<RalsalioDeviceRTCBindingListElement>();

        private ResourceManager mResourceManager;
        private RTCController mController;

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="controller">Controleur associé à cette view.</param>
        /// <param name="ressourceManager">Gestionnaire de ressources de langues.</param>
        public RTCWindow(RTCController controller, ResourceManager ressourceManager)
        {
            mResourceManager = ressourceManager;
            mController = controller;

            InitializeComponent();

            // The list box shows this binding list, so rows added or changed by
            // RalsalioDeviceUpdate appear without resetting ItemsSource.
            devicesListBox.ItemsSource = RalsalioDeviceRTCBindingList;

            // set values to current date time
            monthCalendar.SelectedDate = DateTime.Now;
            timeTextBox.Text = DateTime.Now.ToLongTimeString();
        }

        /// <summary>
        /// Mise à jour pour un device connecté ou déconnecté.
        /// </summary>
        /// <param name="dateTimeEventArgs"></param>
        public void RalsalioDeviceUpdate(DateTimeEventArgs dateTimeEventArgs)
        {
            
            // Devices are matched by serial number, so an update for a known terminal changes its
            // row in place instead of adding a duplicate.
            foreach (RalsalioDeviceRTCBindingListElement element in _RalsalioDeviceRTCBindingList)
            {
                if (element.SerialNumber == dateTimeEventArgs.SerialNumber)
                {
                    element.Name = dateTimeEventArgs.Name;
                    element.DateTime = dateTimeEventArgs.DateTimeString;

                    // Returns at the first match, so the add below runs only for a serial number
                    // not yet listed.
                    return;
                }
            }

            _RalsalioDeviceRTCBindingList.Add(
                new RalsalioDeviceRTCBindingListElement
                {
                    Name = dateTimeEventArgs.Name,
                    SerialNumber = dateTimeEventArgs.SerialNumber,
                    DateTime = dateTimeEventArgs.DateTimeString
                });
        }

        /// <summary>
        /// Mise à jour du Datetime des labels.
        /// </summary>
        /// <param name="dateTime"></param>
        public void DateTimeUpdate(DateTime dateTime)
        {
            monthCalendar.SelectedDate = dateTime;
            timeTextBox.Text = dateTime.ToLongTimeString();
        }

        /// <summary>
        /// Liste des devices.
        /// </summary>
        public BindingList<RalsalioDeviceRTCBindingListElement> RalsalioDeviceRTCBindingList
        {
            get
            {
                return _RalsalioDeviceRTCBindingList;
            }
        }

        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void synchroButton_Click(object sender, RoutedEventArgs e)
        {
            mController.SynchronizeDateHour();
        }

        private void modifyButton_Click(object sender, RoutedEventArgs e)
        {
            if (monthCalendar.SelectedDate == null)
            {
                MessageBox.Show(mResourceManager.GetString("TEXT_DATETIME_ERROR"));
                return;
            }
            DateTime date = (DateTime) monthCalendar.SelectedDate;

            DateTime time;

            try
            {
                // Parse accepts any date-time text, but only its hour, minute and second are used
                // below.
                time = DateTime.Parse(timeTextBox.Text);
            }
            catch
            {
                // The message text comes from the manager passed to the constructor, not from
                // ConfigurationResources.
                MessageBox.Show(mResourceManager.GetString("ERROR_INVALIDTIME"));
                return;
            }
            // Joins the calendar day with the typed time and drops any milliseconds. For example,
            // 12 March plus "14:05:30" gives 12 March 14:05:30.
            DateTime dateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);

            mController.ModifyDateHour(dateTime);
        }
    } // class
} // namespace
