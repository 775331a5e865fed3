/*
 * Modal window for one device update. The user picks a request file (.rec or .req) and a response
 * file (.rep), optionally checks reboot, and starts the update through the controller. Updater
 * calls the two observer methods, possibly from its worker thread. Each one re-invokes itself on
 * the UI dispatcher when called off that thread, then updates the device label or inserts a result
 * line at the top of the log.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Resources;

using System.Windows.Forms;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public partial class UpdaterWindow : Window
    {
        private UpdaterController mController;

        private ResourceManager mResourceManager;

        /// <summary>
        /// Created once and shared by every ResultUpdate call. New lines go in before the existing
        /// blocks, so the log reads newest first.
        /// </summary>
        private FlowDocument mResultFlowDocument;

        public UpdaterWindow(UpdaterController controller, ResourceManager resourceManager)
        {
            InitializeComponent();
            mController = controller;
            mResourceManager = resourceManager;

            mResultFlowDocument = new FlowDocument();
            resultRichTextBox.Document = mResultFlowDocument; 
        }

        private void loadButton_Click(object sender, RoutedEventArgs e)
        {
            string filterString = "";
            // The file dialog can change the process's current directory, so it is saved here and
            // restored after the dialog returns, whatever the user chose.
            string currentDirectory = System.Environment.CurrentDirectory;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The filter uses "description|patterns" pairs. The trailing "|" joins the next pair,
            // giving e.g. "<text> (*.rec) (*.req)|*.rec;*.req|<text> (*.*)|*.*".
            filterString += mResourceManager.GetString("REQUESTFILE_TEXT") + " (*.rec) (*.req)|*.rec;*.req|";
            filterString += mResourceManager.GetString("ALLFILES_TEXT") + " (*.*)|*.*";
            openFileDialog.Filter = filterString;


            // Only OK copies the path into the text box. Cancel keeps the previous selection.
            if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
            {
                loadTextBox.Text = openFileDialog.FileName;
            }

            System.Environment.CurrentDirectory = currentDirectory;
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            string filterString = "";
            string currentDirectory = System.Environment.CurrentDirectory;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // With AddExtension set, a name typed without an extension gets the filter's .rep
            // appended.
            saveFileDialog.AddExtension = true;
            filterString += mResourceManager.GetString("RESPONSEFILE_TEXT")+ " (*.rep)|*.rep";

            saveFileDialog.Filter = filterString;
           
            if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
            {
                saveTextBox.Text = saveFileDialog.FileName;
            }

            System.Environment.CurrentDirectory = currentDirectory;
        }

        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void updateButton_Click(object sender, RoutedEventArgs e)
        {
            // The load file is the only required input. The save path may be empty and is passed
            // on as-is.
            if (String.IsNullOrEmpty(loadTextBox.Text))
            {
                System.Windows.MessageBox.Show(mResourceManager.GetString("MESSAGEBOX_NO_LOAD_FILE"));
                return;
            }

             // The controller's Update starts a thread and returns, so the window stays
             // responsive. Results arrive later through ResultUpdate.
             mController.Update(loadTextBox.Text, saveTextBox.Text, rebootCheckBox.IsChecked.Value);
        }

        #region Observer methods

        private delegate void RalsalioDeviceUpdateCallBack(DeviceEventArgs deviceEventArgs);

        public void RalsalioDeviceUpdate(DeviceEventArgs deviceEventArgs)
        {
            // CheckAccess compares the thread of the caller
            // with the thread that owns the control.
            // If these threads are different, the call is marshalled.
            if (!deviceLabel.Dispatcher.CheckAccess())
            {
                
                // Dispatcher.Invoke is synchronous, so the calling thread waits until the label
                // has been set on the UI thread.
                RalsalioDeviceUpdateCallBack cb = new RalsalioDeviceUpdateCallBack(RalsalioDeviceUpdate);
                resultRichTextBox.Dispatcher.Invoke(cb, new object[] { deviceEventArgs });
            }
            else
            {
                // Produces e.g. "<DEVICE_LABEL text> <name> <serial> <version>".
                deviceLabel.Content = mResourceManager.GetString("DEVICE_LABEL") + " " + deviceEventArgs.Name + " " + deviceEventArgs.SerialNumber + " " + deviceEventArgs.Version;
            }
        }

        private delegate void ResultUpdateCallback(string result);

        public void ResultUpdate(string result)
        {
            if (!resultRichTextBox.Dispatcher.CheckAccess())
            {
                ResultUpdateCallback cb = new ResultUpdateCallback(ResultUpdate);
                // Re-enters ResultUpdate on the UI thread, where the else branch runs. The update
                // thread waits for the insert to finish.
                resultRichTextBox.Dispatcher.Invoke(cb, new object[] {result});
            }
            else
            {
   
                Paragraph resultParagraph = new Paragraph();
                resultParagraph.LineHeight = 1;
                resultParagraph.Inlines.Add(new Run(result));


                // InsertBefore needs an existing block. On an empty log the first line is added
                // normally, and every later line goes to the top.
                if (mResultFlowDocument.Blocks.FirstBlock != null)
                {
                    mResultFlowDocument.Blocks.InsertBefore(mResultFlowDocument.Blocks.FirstBlock, resultParagraph);
                }
                else
                {
                    mResultFlowDocument.Blocks.Add(resultParagraph);
                }
            }
            
        }


        #endregion
    }
}
