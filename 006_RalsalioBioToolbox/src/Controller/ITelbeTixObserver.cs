using Ralsalio.BioToolbox.Model;
using Ralsalio.BioToolbox.NortaVia;

namespace Ralsalio.BioToolbox.Controller {
    /// <summary> 
    /// Observer of the toolbox events.
    ///</summary>
    public interface ITelbeTixObserver
    {
        /// <summary>
        /// Used to add a button to the menu
        ///</summary>
        void AddButtonFeature(object sender, NewButtonFeatureEventArgs args);

        /// <summary>
        /// Used to add a tabitem to the interface
        ///</summary>
        void AddTabItemFeature(object sender, NewTabItemFeatureEventArgs args);

        /// <summary>
        /// Used for informations like name, softwareVersion...
        ///</summary>
        void DeviceInformationsUpdate(object sender, RalsalioDeviceEventArgs ralsalioDeviceEventArgs);

        /// <summary>
        /// Log the informations when reading a card
        ///</summary>
        void ResultUpdate(object sender, LogEventArgs logEventArgs);
    }
}
