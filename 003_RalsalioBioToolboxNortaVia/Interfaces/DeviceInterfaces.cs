using System;
using System.Collections;

namespace Ralsalio.BioToolbox.NortaVia.Interfaces
{
  /// <summary>
  /// A device that can be reached and rebooted. Each call raises a DeviceException when the device
  /// does not answer or refuses it.
  /// </summary>
  public interface IDevice
  {
    bool IsConnected();
    void Reboot();
  }

  /// <summary>
  /// A device with a real-time clock.
  /// </summary>
  public interface IRTCDevice
  {
    DateTime GetDateTime();
    void SetDateTime(DateTime dateTime);
  }

  /// <summary>
  /// A device whose configuration is a table of file/section/key names to values.
  /// </summary>
  public interface IConfigDevice
  {
    Hashtable GetFullConfig();
    void SetFullConfig(Hashtable configuration);
    string GetConfig(string key);
    void SetConfig(string key, string value);
  }

  /// <summary>
  /// A device updated from a request file, writing the device's response to a result file.
  /// </summary>
  public interface IUpdateDevice
  {
    void Update(string loadFile, string resultFile);
  }
}
