using System;
using System.Collections;

namespace Ralsalio.BioToolbox.NortaVia
{
  /// <summary>
  /// Carries the device that raised the change, so one handler can serve several devices.
  /// </summary>
  public class RalsalioDeviceEventArgs : EventArgs
  {
    // Private data
    private RalsalioDevice mRalsalioDevice;

    public RalsalioDevice RalsalioDevice
    {
      get { return mRalsalioDevice; }
    }

    // Public interface
    public RalsalioDeviceEventArgs( RalsalioDevice ralsalioDevice )
    {
      mRalsalioDevice = ralsalioDevice;
    }
  }

  /// <summary>
  /// Provide an interface for a device
  /// </summary>
  public abstract class RalsalioDevice
  {
    // To notify that the device has changed (its name, etc)
    public delegate void RalsalioDeviceNotificationHandler( object sender, RalsalioDeviceEventArgs args );
    public event RalsalioDeviceNotificationHandler RalsalioDeviceNotification;

    // Device's public properties
    public abstract string Name { get; }
    public abstract string Version { get; }
    public abstract string SerialNumber { get; set; }
    public abstract string Address { get; }
    // Device's public methods
    public abstract Hashtable GetInformationsEx();
    public abstract Boolean Connect();
    public abstract void Close();

    
    protected void OnRalsalioDeviceChanged()
    {
      // With no subscribers the event is null, so nothing is raised and no event args are built.
      if ( RalsalioDeviceNotification != null )
      {
        // An exception thrown by a listener is swallowed, so a device change never fails in the
        // caller; handlers after the throwing one in the invocation list are not run.
        try
        {
          RalsalioDeviceNotification( this, new RalsalioDeviceEventArgs( this ) );
        }
        catch ( Exception)
        {
        }
      }
    }
  }
}
