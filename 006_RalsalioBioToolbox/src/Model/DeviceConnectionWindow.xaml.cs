/*
 * A dialog that checks the TCP address, port and timeout typed by the user and passes them to the
 * controller to open a connection. Only after that call returns does it save the typed text as
 * settings and close. On load it refills the boxes from those settings and turns off the USB
 * option.
 */
using System;
using System.Windows;
using Ralsalio.BioToolbox.Controller;
using Ralsalio.BioToolbox.Model.Properties;
using System.Resources;
using System.Reflection;
using System.Net.Sockets;
using System.Net;

namespace Ralsalio.BioToolbox.Model
{
	/// <summary>
	/// Interaction logic for DeviceConnectionWindow.xaml
	/// </summary>
	public partial class DeviceConnectionWindow : Window
	{
		private BioToolboxController mController;
		
		//bundle resources
		private ResourceManager mResourceManager;
		
		public DeviceConnectionWindow(BioToolboxController controller)
		{
			mController = controller;
			// Supplies the localized error messages shown when a check fails.
			mResourceManager = new ResourceManager("Ralsalio.BioToolbox.Model.Resources.TelbeTix", Assembly.GetExecutingAssembly());
			InitializeComponent();
		}
		private void connectButton_Click(object sender, RoutedEventArgs e)
		{
			// The click does nothing unless TCP is checked, and the window then stays open.
			if (tcpRadioButton.IsChecked == true)
			{
				//test format address
				IPAddress parsedIpAddress = null;
				try
				{
					parsedIpAddress = IPAddress.Parse(addressTextBox.Text);
					// Parse also accepts IPv6 text such as "::1", so the address family check is
					// what limits input to IPv4.
					if (parsedIpAddress.AddressFamily != AddressFamily.InterNetwork)
					{
						MessageBox.Show(mResourceManager.GetString("ERRORMESSAGE_INVALID_IPV4_ADDRESS"));
						return;
					}
				}
				catch
				{
					// Parse throws on text that is not an address, and any exception here ends the
					// click after showing the message.
					MessageBox.Show(mResourceManager.GetString("ERRORMESSAGE_INVALID_IP_ADDRESS"));
					return;
				}
				//test port
				short port;
				// Parsing as a short rejects ports above 32767 as well as non-numeric text; zero and
				// negative ports are rejected too.
				if (!Int16.TryParse(portTextBox.Text, out port) || port <= 0)
				{
					MessageBox.Show(mResourceManager.GetString("ERRORMESSAGE_NO_PORT"));
					return;
				}
				
				//test timeout
				short timeout;
				// Only 5 to 30 inclusive is accepted, which keeps the scaling below inside a
				// short: 30 gives 30000, within 32767, while 33 would give 33000 and overflow.
				if (!Int16.TryParse(timeoutTextBox.Text, out timeout) || timeout < 5 || timeout > 30)
				{
					MessageBox.Show(mResourceManager.GetString("ERRORMESSAGE_INVALID_TIMEOUT"));
					return;
				}
				
				timeout = (short)(timeout * 1000);
				//connection
				mController.ConnectMA(addressTextBox.Text, port, timeout);
				
				//saving last parameters
				Settings.Default.LAST_PERIPH_IPADDRESS = addressTextBox.Text;
				// The raw text is saved, not the parsed values, and only if ConnectMA returned
				// without throwing.
				Settings.Default.LAST_PERIPH_PORT = portTextBox.Text;
				Settings.Default.LAST_PERIPH_TIMEOUT = timeoutTextBox.Text;
				Settings.Default.Save();
				
				Close();
			}
		}
		
		//loading last parameters
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{	
			addressTextBox.Text = Settings.Default.LAST_PERIPH_IPADDRESS;
			portTextBox.Text = Settings.Default.LAST_PERIPH_PORT;
			timeoutTextBox.Text = Settings.Default.LAST_PERIPH_TIMEOUT;
			tcpRadioButton.IsChecked = true;
			// With USB disabled, TCP stays the only branch connectButton_Click can act on.
			usbRadioButton.IsEnabled = false;
		}
		private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		private void tcpRadioButton_Checked(object sender, RoutedEventArgs e)
		{
			portTextBox.IsEnabled = true;
			addressTextBox.IsEnabled = true;
			timeoutTextBox.IsEnabled = true;
		}
		private void usbRadioButton_Checked(object sender, RoutedEventArgs e)
		{
			portTextBox.IsEnabled = false;
			addressTextBox.IsEnabled = false;
			timeoutTextBox.IsEnabled = false;
		}
	}
}
