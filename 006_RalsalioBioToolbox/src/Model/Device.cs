using System;
using System.Collections.Generic;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.PluginInterfaces;

namespace Ralsalio.BioToolbox.Model
{
    /// <summary>
    /// Pairs one reader with the plugin features attached to it. Name, Version and SerialNumber are
    /// read from the wrapped RalsalioDevice on every call, not cached here.
    /// </summary>
    public class Device
    {

        // List of features of the device
        private List<IFeature> mFeatures;

        /// <summary>
        /// device 
        ///</summary>
        private RalsalioDevice mRalsalioDevice;

        /// <summary>
        /// precise the device on which the features are added
        ///</summary>
        public Device(RalsalioDevice ralsalioDevice)
        {
            // The argument is not checked; a null device only shows up later as an exception from
            // the property getters.
            mRalsalioDevice = ralsalioDevice;
            mFeatures = new List<IFeature>();
        }

        public RalsalioDevice RalsalioDevice
        {
            get { return mRalsalioDevice; }
        }

        /// <summary> 
        /// Give the name of the device
        ///</summary>
        public string Name
        {
            get { return mRalsalioDevice.Name; }
        }

        /// <summary> 
        /// Give the software version of the device
        ///</summary>
        public string Version
        {
            get { return mRalsalioDevice.Version; }
        }

        /// <summary> 
        /// Give the serial number of the device
        ///</summary>
        public string SerialNumber
        {
            get { return mRalsalioDevice.SerialNumber; }
        }

        /// <summary> 
        /// Add a feaure to the device
        ///</summary>
        public void AddFeature(IFeature feature)
        {
            // Duplicates and null are accepted; nothing here removes a feature.
            mFeatures.Add(feature);
        }
    }
}
