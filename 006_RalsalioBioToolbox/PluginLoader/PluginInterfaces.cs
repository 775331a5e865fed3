using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Ralsalio.BioToolbox.NortaVia;

namespace Ralsalio.BioToolbox.PluginInterfaces
{
    public enum EnumLogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL
    }

    public delegate void SelectedDeviceChangedNotificationHandler();
    public delegate void CheckedDevicesChangedNotificationHandler();

    /// <summary>
    /// A plug-in of the toolbox: the toolbox creates it and registers it with itself as host.
    /// </summary>
    public interface IPlugin
    {
        void Register(IPluginHost host);
    }

    /// <summary>
    /// What the toolbox offers its plug-ins: adding features, the devices chosen, and logging.
    /// </summary>
    public interface IPluginHost
    {
        void AddFeature(IButtonFeature feature, string tabName);
        void AddFeature(ITabItemFeature feature);
        RalsalioDevice GiveSelectedDevice();
        List<RalsalioDevice> GiveCheckedDevices();
        void Log(EnumLogLevel level, string data);
        void CreateFileAppender(string pattern, string fileName, bool append, string appenderName);
        void DeleteFileAppender(string appenderName);
        void SpecificLog(EnumLogLevel level, string data, string appenderName);
        void AttachSelectedDeviceChangedObserver(SelectedDeviceChangedNotificationHandler handler);
        void AttachCheckedDevicesChangedObserver(CheckedDevicesChangedNotificationHandler handler);
    }

    /// <summary>
    /// A feature, offered for the devices it can process.
    /// </summary>
    public interface IFeature
    {
        string Name { get; }
        bool CanProcess(RalsalioDevice ralsalioDevice);
    }

    /// <summary>
    /// A feature run from a button, on the checked devices and the selected one.
    /// </summary>
    public interface IButtonFeature : IFeature
    {
        void Execute(List<RalsalioDevice> ralsalioDevices, RalsalioDevice selectedRalsalioDevice);
    }

    /// <summary>
    /// A feature shown in a tab of its own.
    /// </summary>
    public interface ITabItemFeature : IFeature
    {
        TabItem tabItem { get; }
    }

    /// <summary>
    /// A plug-in, or the plug-ins together, cannot be loaded.
    /// </summary>
    [Serializable]
    public class PluginLoadException : Exception
    {
        public PluginLoadException(string message) : base(message)
        {
        }
    }
}
