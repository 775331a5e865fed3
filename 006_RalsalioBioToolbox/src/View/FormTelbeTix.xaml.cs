using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Ralsalio.BioToolbox.Controller;
using Ralsalio.BioToolbox.Model;
using System.Collections.Generic;
using System.Linq;
using Ralsalio.BioToolbox.NortaVia;
using System.Resources;
using System.Reflection;
using Ralsalio.BioToolbox.Model.Properties;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;

namespace Ralsalio.BioToolbox.View
{
	public partial class FormTelbeTix : System.Windows.Window, ITelbeTixObserver
	{
		//bundle resources
		private ResourceManager mResourceManager;
		private BioToolboxController mController;
		private FlowDocument mResultFlowDocument;
		private BindingList<RalsalioDeviceBindingListElement> _RalsalioDeviceBindingList = new BindingList<RalsalioDeviceBindingListElement>();
		
		private delegate void ResultUpdateCallback(object sender, LogEventArgs logEventArgs);
		
		public FormTelbeTix(BioToolboxController controller)
		{
			mResourceManager = new ResourceManager("Ralsalio.BioToolbox.Model.Resources.TelbeTix", Assembly.GetExecutingAssembly());
			InitializeComponent();
			mController = controller;
			mResultFlowDocument = new FlowDocument();
			resultRichTextBox.Document = mResultFlowDocument;
			
			//adding default tab
			AddTabItem(mResourceManager.GetString("HOME_TABITEM"));

			//shortcuts
			exitCommand.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control));
			addDeviceCommand.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
			//text
			exitMenuItem.InputGestureText = "CTRL+W";
			// This is display text only; the shortcuts themselves come from the gestures added
			// above.
			addDeviceMenuItem.InputGestureText = "CTRL+N";
			
			//binding
			devicesListBox.ItemsSource = RalsalioDeviceBindingList;
			RalsalioDeviceBindingList.ListChanged += new ListChangedEventHandler(RalsalioDeviceBindingList_ListChanged);
		}
		
		//creation of tabitem and add new tab in TabControl
		private Grid AddTabItem(string tabName)
		{
			TabItem tab = new TabItem();
			tab.Header = tabName;
			PluginsTabControl.Items.Add(tab);
			
			//container
			Grid grid = new Grid();
			
			//grid element's size
			GridLength gridLength = new GridLength(175);
			GridLength gridHeight = new GridLength(30);
			
			//add collums and rows
			for (int i = 0; i < 5; i++)
			{
				// Builds a 5 by 5 grid of 175 by 30 cells. AddButtonFeature relies on exactly five
				// rows per column.
				ColumnDefinition columnDefinition = new ColumnDefinition();
				columnDefinition.Width = gridLength;
				RowDefinition rowDefinition = new RowDefinition();
				rowDefinition.Height = gridHeight;
				
				grid.ColumnDefinitions.Add(columnDefinition);
				grid.RowDefinitions.Add(rowDefinition);
			}
			tab.Content = grid;
			return grid;
		}
		
		//create button for each feature and place it in the right tab and on the first colums and the first not-used row
		public void AddButtonFeature(object sender, NewButtonFeatureEventArgs args)
		{
			//create button
			Button button = new Button();
			
			//tab's button container
			Grid parentGrid = null;
			
			//tab's parameters
			bool doesNotContainsTab = true;
			string tabName = string.Empty;
			
			//check if selected tab is existing, else, select and create the tab
			if (string.IsNullOrEmpty(args.TabName))
			{
				//if args's tabName is null, the feature has to get on default tab
				tabName = mResourceManager.GetString("HOME_TABITEM");
			}
			else
			{
				// A null or empty name maps to the home tab, whose header is the same resource
				// string the constructor uses.
				tabName = args.TabName;
			}
			var tabItemsList = PluginsTabControl.Items.Cast<TabItem>();
			foreach (TabItem tabItem in tabItemsList)
			{
				// Tabs are matched by header text, and a matching tab's Content must be a Grid for
				// the cast below. With no break, the last match wins.
				if (tabItem.Header.ToString() == tabName)
				{
					doesNotContainsTab = false;
					parentGrid = (Grid)tabItem.Content;
				}
			}
			if (doesNotContainsTab)
			{
				//if tab does not exists, create the tab
				parentGrid = AddTabItem(tabName);
			}
			
			//button's content
			button.Content = args.FeatureName;
			//button's height
			button.Height = 25;
			//button's click Event
			button.Click += ButtonFeature_click;
			
			//add button in tab
			int childrenCount = parentGrid.Children.Count;
			//get index of row and colum into grid
			Grid.SetRow(button, (childrenCount % 5));
			// Buttons fill a column from top to bottom, five rows per column. The seventh button
			// (6 existing children) goes to row 1, column 1. A column is added once five are full.
			if (childrenCount / 5 >= parentGrid.ColumnDefinitions.Count)
			{
				parentGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(175) });
			}
			Grid.SetColumn(button, (childrenCount / 5));
			parentGrid.Children.Add(button);
		}
		
		//create tabItem for each feature
		public void AddTabItemFeature(object sender, NewTabItemFeatureEventArgs args)
		{
			//add tabItem in tabControl
			PluginsTabControl.Items.Add(args.TabItem);
		}
		
		//button feature
		private void ButtonFeature_click(object sender, EventArgs e)
		{
			//get feature name
			Button button = (Button)sender;
			
			List<string> selectedDevices = CheckedDevices();
			string[] SelectedDevicesArray = selectedDevices.ToArray();
			// The feature is identified by the button caption, and the array is empty when no
			// device is checked.
			mController.ExecuteFeature(button.Content.ToString(), SelectedDevicesArray);
		}
		

		/// <summary>
		/// Devices are keyed by serial number. A known one is updated in place and keeps its
		/// checked state, and a new one is added unchecked.
		/// </summary>
		public void DeviceInformationsUpdate(object sender, RalsalioDeviceEventArgs ralsalioDeviceEventArgs)
		{
			//search in bindinglist if device is already listed
			foreach (RalsalioDeviceBindingListElement element in _RalsalioDeviceBindingList)
			{
				//if serial number in event args is the same in bindinglist, updating device information
				if (element.SerialNumber == ralsalioDeviceEventArgs.RalsalioDevice.SerialNumber)
				{
					element.Name = ralsalioDeviceEventArgs.RalsalioDevice.Name;
					element.Address = ralsalioDeviceEventArgs.RalsalioDevice.Address;
					element.Version = ralsalioDeviceEventArgs.RalsalioDevice.Version;
					return;
				}
			}
			
			//if device is not in the list, adding it
			_RalsalioDeviceBindingList.Add(new RalsalioDeviceBindingListElement {
			                            	 Name = ralsalioDeviceEventArgs.RalsalioDevice.Name,
			                            	 Address = ralsalioDeviceEventArgs.RalsalioDevice.Address,
			                            	 SerialNumber = ralsalioDeviceEventArgs.RalsalioDevice.SerialNumber,
			                            	 Version = ralsalioDeviceEventArgs.RalsalioDevice.Version,
			                            	 Checked = false
			                            });
		}
		
		//////////////////////////
		//MENU
		//////////////////////////
		
		public void ResultUpdate(object sender, LogEventArgs logEventArgs)
		{
			// Log events may arrive from other threads. Invoke is synchronous, so the caller waits
			// until the line is inserted.
			if (!mResultFlowDocument.Dispatcher.CheckAccess()) {
				// The calling thread does not own the mResultFlowDocument, so we Invoke ResultUpdateCallback on the document's thread.
				ResultUpdateCallback callback = new ResultUpdateCallback(ResultUpdate);
				mResultFlowDocument.Dispatcher.Invoke(callback, sender, logEventArgs);
			} else {
				Paragraph paragraph = new Paragraph();
				paragraph.LineHeight = 2;
				string dataMessage = logEventArgs.TimeStamp + " - " + logEventArgs.Level + " - " + logEventArgs.Data;
				
				paragraph.Inlines.Add(new Run(dataMessage));	
				//insert paragraph at the beginning of richtextbox
				if (mResultFlowDocument.Blocks.FirstBlock != null)
				{
					// Newest entries go on top.
					mResultFlowDocument.Blocks.InsertBefore(mResultFlowDocument.Blocks.FirstBlock, paragraph);
				}
				else
				{
					//if this is the first log
					mResultFlowDocument.Blocks.Add(paragraph);
				}
			}
		}
		public void CanExecuteMenuCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			// Menu commands are enabled only when the routed source is a Control.
			Control commandTarget = e.Source as Control;
            if (commandTarget != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
		}
		
		private void englishMenuItem_Click(object sender, RoutedEventArgs e)
		{
			// The culture is only saved here, and the message asks for a restart to apply it.
			Settings.Default.LANGUAGE = CultureInfo.CreateSpecificCulture("en-US");
			Settings.Default.Save();
			MessageBox.Show("Please restart the application to apply language change.");
		}
		private void frenchMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Settings.Default.LANGUAGE = CultureInfo.CreateSpecificCulture("fr-FR");
			Settings.Default.Save();
			MessageBox.Show("Veuillez redémarrer l'application pour prendre en compte le changement de langue.");
		}
		
		//command for exitMenuItem
		public static RoutedCommand exitCommand = new RoutedCommand();
		/// <summary>
		/// Ends the process at once with code 0, without closing the windows through the normal WPF
		/// path.
		/// </summary>
		private void exitMenuItem_Command(object sender, RoutedEventArgs e)
		{
			//close application
			Environment.Exit(0);
		}
		
		//command for addDevice
		public static RoutedCommand addDeviceCommand = new RoutedCommand();
		private void addDeviceMenuItem_Command(object sender, RoutedEventArgs e)
		{
			DeviceConnectionWindow connectionWindow = new DeviceConnectionWindow(mController);
			connectionWindow.ShowDialog();
		}
		
		private void eraseLogsButton_Click(object sender, RoutedEventArgs e)
		{
			mResultFlowDocument.Blocks.Clear();
		}

		public BindingList<RalsalioDeviceBindingListElement> RalsalioDeviceBindingList
		{
			get { return _RalsalioDeviceBindingList; }
		}
		private void AllDevicesCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			AllDevicesCheckBox_CheckUncheck(true);
		}
		private void AllDevicesCheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			AllDevicesCheckBox_CheckUncheck(false);
		}
		private void AllDevicesCheckBox_CheckUncheck(bool check)
		{
			// Each element is set separately, so the controller may get one checked-devices update
			// per element.
			foreach(RalsalioDeviceBindingListElement element in _RalsalioDeviceBindingList)
			{
				element.Checked = check;
			}
		}
		private void devicesListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (devicesListBox.SelectedItems.Count != 0)
			{
				// SelectedIndex matches the binding list because that list is the ItemsSource. An
				// empty selection sends nothing.
				mController.SelectedDeviceChanged(_RalsalioDeviceBindingList[devicesListBox.SelectedIndex].SerialNumber);
			}
		}
		void RalsalioDeviceBindingList_ListChanged(object sender, ListChangedEventArgs e)
		{
			//if a check box changed
			if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor.Name == "Checked")
			{
				// Only Checked changes reach the controller; updates to name, address or version
				// do not.
				List<string> selectedDevices = CheckedDevices();
				string[] SelectedDevicesArray = selectedDevices.ToArray();
				
				mController.CheckedDevicesChanged(SelectedDevicesArray);
			}
		}

		//build list of selected devices
		private List<string> CheckedDevices()
		{
			List<string> selectedDevicesSerialNumber = new List<string>();
			foreach (RalsalioDeviceBindingListElement element in _RalsalioDeviceBindingList)
			{
				if (element.Checked)
				{
					selectedDevicesSerialNumber.Add(element.SerialNumber);
				}
			}
			return selectedDevicesSerialNumber;
		}
		
		private void aboutMenuItem_Click(object sender, RoutedEventArgs e)
		{
			AboutWindow window = new AboutWindow();
			window.ShowDialog();
		}
		
		private void userguideMenuItem_Click(object sender, RoutedEventArgs e)
		{
			// The path is quoted so a startup folder with spaces stays one argument. A French UI
			// culture opens the FR pages and any other the EN pages. Any failure, such as a
			// missing guide, is swallowed and nothing opens.
			try
			{			    
				//get application path and determine what language to use
				string helpPath = "\"file:///" + System.Windows.Forms.Application.StartupPath + "\\Help\\";
				//if french, go to French pages
				if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "fr")
					helpPath += "FR";
				//else, english pages
				else
					helpPath += "EN";
			    
			    helpPath += "\\index.html\"";
			    Process.Start(helpPath);
			}
			catch
			{}
		}
	}
}
