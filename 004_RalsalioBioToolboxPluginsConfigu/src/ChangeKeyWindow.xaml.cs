/*
 * Dialog for editing one configuration key. It shows the key name and its current value. Apply
 * hands the edited text and the check box state to the controller's ModifyConfig, then closes the
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Resources;
using System.Windows.Threading;
using Ralsalio.BioToolbox.PluginInterfaces;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public partial class ChangeKeyWindow : Window
    {
        private ConfigurationController mController;

        public ResourceManager mResourceManager;

        /// <summary>
        /// Kept apart from the label so that Apply sends the name received in the constructor, not
        /// whatever the label later displays.
        /// </summary>
        private string keyName;

        public ChangeKeyWindow(string name, string value, ConfigurationController controller, ResourceManager resourceManager)
        {
            InitializeComponent();
            
            keyName = name;

            KeyNameLabel.Content = name;
            KeyValueTextBox.Text = value;
            
            mController = controller;
            mResourceManager = resourceManager;
        }

        //Occurs when the user clicks the Apply button (device is updated immediately when the apply box is checked)
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and .Value throws if the check box is in its
            // indeterminate (null) state. The window closes only after ModifyConfig returns, so an
            // exception from it leaves the dialog open.
            mController.ModifyConfig(keyName, KeyValueTextBox.Text, ApplyCheckBox.IsChecked.Value);
            this.Close();
        }
        
    }
}
