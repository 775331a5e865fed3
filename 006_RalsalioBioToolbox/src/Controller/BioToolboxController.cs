/*
 * Forwards each view request (connecting a device, running a feature by name, changing the
 * selected or checked devices) to a Core instance and adds no logic of its own. RegistryCore must
 * run first, because mCore stays null until then.
 */
using Ralsalio.BioToolbox.Model;

namespace Ralsalio.BioToolbox.Controller
{
	public class BioToolboxController
	{
		private Core mCore;

		public BioToolboxController()
		{
		}

		public void RegistryCore(Core core)
		{
			mCore = core;
		}

		public void ConnectMA(string ipAddress, short port, short timeout)
		{
			mCore.ConnectMADevice(ipAddress, port, timeout);
		}

		public void ExecuteFeature(string featureName, string[] serialNumbers)
		{
			mCore.ExecuteFeatureByName(featureName, serialNumbers);
		}
		
		public void SelectedDeviceChanged(string serialNumber) {
			mCore.SelectedDeviceChanged(serialNumber);
		}
		
		public void CheckedDevicesChanged(string[] serialNumbers) {
			mCore.CheckedDevicesChanged(serialNumbers);
		}
	}
}
