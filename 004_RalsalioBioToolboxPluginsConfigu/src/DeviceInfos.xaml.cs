/*
 * Tab page that shows every information field of one device as a rich-text list. The constructor
 * builds its own TabItem with itself as the content, titled by the same resource string used for
 * Name. UpdateTabPage is driven by this control's visibility-change handler and by the host's
 * selected-device and checked-devices notifications, which ConfigurationPlugin subscribes. It
 * redraws only while the tab is selected, so a change that arrives while another tab is open is
 * shown only on a later call.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using System.Resources;

using Ralsalio.BioToolbox.PluginInterfaces;
using Ralsalio.BioToolbox.NortaVia;
using System.Collections.Generic;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    /// <summary>
    /// PlugIn TabItem displaying informations about a selected device
    /// </summary>
    public partial class DeviceInfos : UserControl, ITabItemFeature
    {
        #region Variables

        private string mName;
        private ConfigurationPlugin mConfigurationPlugin;
        private ResourceManager mResourceManager;
        private TabItem mTabItem;
        #endregion

        #region Constructor and Properties

        public DeviceInfos(ConfigurationPlugin configurationPlugin, ResourceManager resourceManager)
        {
            mConfigurationPlugin = configurationPlugin;
            mResourceManager = resourceManager;
            
            // Nom
            mName = mResourceManager.GetString("DESCRIPTOR_FEATURE_NAME");

            //  TabPage
            mTabItem = new TabItem();
            mTabItem.Header = mResourceManager.GetString("DESCRIPTOR_FEATURE_NAME");
            mTabItem.Content = this;

            // Initializaion des composants
            this.InitializeComponent();
        }

        public string Name
        {
            get { return mName; }
        }

        public TabItem tabItem
        {
            get { return mTabItem; }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The selected device comes first, and the checked list is used only when it holds exactly
        /// one device. With nothing selected and none or several devices checked, the method
        /// returns early and the previous document stays on screen.
        /// </summary>
        private void UpdateTabPage()
        {
            if (tabItem.IsSelected)
            {
                RalsalioDevice ralsalioDevice = mConfigurationPlugin.PluginHost.GiveSelectedDevice();
                if (ralsalioDevice == null)
                {
                    List<RalsalioDevice> cdl = mConfigurationPlugin.PluginHost.GiveCheckedDevices();
                    if (cdl != null && cdl.Count ==1)
                    {
                        ralsalioDevice = cdl[0];

                    }
                    else
                    {
                        return;
                    }
                }

                // A fresh FlowDocument is built on each call and swapped in at the end, so it
                // replaces the old content instead of adding to it.
                FlowDocument fd = new FlowDocument();

                var data = ralsalioDevice.GetInformationsEx();
                // each field is a paragraph: the name in bold on its own line, then the value
                foreach (string key in data.Keys)
                {
                    Paragraph para = new Paragraph();
                    para.Inlines.Add(new Bold(new Run(key + "\n")));
                    // Values are shown through ToString, so their text depends on each value's own
                    // type.
                    string val = data[key].ToString();
                    para.Inlines.Add(new Run(val));
                    fd.Blocks.Add(para);
                }



                DisplayInfosRichTextBox.Document = fd;
            }
        }
        #endregion

        #region Methods invoked by events

        /// <summary>
        /// Event of IsVisibleChanged
        /// Invoked when visibility has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mTabItemContent_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateTabPage();
        }

        public void SelectedDeviceChanged()
        {
            UpdateTabPage();
        }

        public void CheckedDevicesChanged()
        {
            UpdateTabPage();
        }
        #endregion

        /// <summary>
        /// Method which determine if the feature is able to execute on this ralsalio device
        /// </summary>
        /// <param name="ralsalioDevice"></param>
        /// <returns></returns>
        public bool CanProcess(RalsalioDevice ralsalioDevice)
        {
            // Matches by the simple interface name "IDevice", so any implemented interface with
            // that name qualifies, whatever its namespace.
            System.Type type = ralsalioDevice.GetType();
            System.Type infosDevice = type.GetInterface("IDevice");
            if (infosDevice == null)
            {
                return false;
            }

            return true;
        }
    }
}
