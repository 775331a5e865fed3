/*
 * Drives one fingerprint terminal through a single terminal-library object. Before each command,
 * Terminal() sets the stored address and port on that object and pings it, throwing
 * DeviceConnectionException if the ping fails. Check then throws DeviceException for any status
 * other than ILVOK. Name, version and serial number are cached; ReadIdentity refreshes them from
 * Connect, Reboot and Update, and it notifies only when a value changes.
 */
using System;
using System.Collections;
using ACTIVE_MACILib;
using Ralsalio.BioToolbox.NortaVia.Interfaces;

namespace Ralsalio.BioToolbox.NortaVia.ValsaRenDevice
{
  /// <summary>
  /// The fingerprint terminal reached by IP address and port, through the terminal library as
  /// ValsaRenDevice uses it. A terminal that does not answer raises DeviceConnectionException, a
  /// refused command DeviceException.
  /// </summary>
  public class MADevice : RalsalioDevice, IDevice, IRTCDevice, IConfigDevice, IUpdateDevice
  {
    /// <summary>
    /// Success status of the library; any other value from Ping or a command counts as failure.
    /// </summary>
    const short ILVOK = 0;

    private string mIPAddress;
    private Int16 mPort;
    private Int16 mTimeout;
    /// <summary>
    /// Close swaps in a new object, and Terminal() sets address and port again before every
    /// command, so later calls still reach the device.
    /// </summary>
    private MATerminalClass mMATerminal = new MATerminalClass();
    private string mName = "";
    private string mVersion = "";
    private string mSerialNumber = "";

    /// <param name="timeout">Connection timeout in milliseconds</param>
    public MADevice(string ipAddress, Int16 port, Int16 timeout)
    {
      mIPAddress = ipAddress;
      mPort = port;
      mTimeout = timeout;
    }

    public override string Name { get { return mName; } }
    public override string Version { get { return mVersion; } }
    /// <summary>
    /// A value set here that differs from what the terminal reports is overwritten, and the change
    /// notified, at the next ReadIdentity.
    /// </summary>
    public override string SerialNumber { get { return mSerialNumber; } set { mSerialNumber = value; } }

    public override string Address { get { return mIPAddress + ":" + mPort; } }

    public override Hashtable GetInformationsEx()
    {
      Hashtable informations = new Hashtable();
      informations["Name"] = Name;
      informations["Version"] = Version;
      informations["SerialNumber"] = SerialNumber;
      informations["Address"] = Address;
      // The only entry that asks the terminal, so this call can throw; the other entries are
      // cached.
      informations["DateTime"] = GetDateTime().ToString();
      return informations;
    }

    public override Boolean Connect()
    {
      try
      {
        ReadIdentity();
        return true;
      }
      catch (DeviceConnectionException)
      {
        // Only this exception type becomes false; an exception of any other type propagates.
        return false;
      }
    }

    public override void Close()
    {
      mMATerminal = new MATerminalClass();
    }

    /// <summary>
    /// Points the terminal library at this device and checks that it answers.
    /// </summary>
    private MATerminalClass Terminal()
    {
      mMATerminal.SetParam("IPADRESS", mIPAddress);
      mMATerminal.SetParam("PORTNUMBER", mPort.ToString());
      // Every command pings first, so GetFullConfig pings once per key plus once for the key list.
      if (mMATerminal.Ping(mTimeout) != ILVOK)
      {
        throw new DeviceConnectionException("The terminal " + mIPAddress + ":" + mPort + " does not answer.");
      }
      return mMATerminal;
    }

    private static void Check(int status, string command)
    {
      if (status != ILVOK)
      {
        throw new DeviceException(command + " refused by the terminal.", status);
      }
    }

    /// <summary>
    /// Reads name, version and serial number, and notifies when any of them changed.
    /// </summary>
    private void ReadIdentity()
    {
      string name = "", version = "", serialNumber = "";
      Check(Terminal().GetIdentity(ref name, ref version, ref serialNumber), "GetIdentity");
      // The fields start empty, so the first successful read notifies unless the terminal reports
      // three empty strings.
      if (name != mName || version != mVersion || serialNumber != mSerialNumber)
      {
        mName = name;
        mVersion = version;
        mSerialNumber = serialNumber;
        OnRalsalioDeviceChanged();
      }
    }

    public bool IsConnected()
    {
      Terminal();
      // Never returns false: a terminal that does not answer makes Terminal() throw instead.
      return true;
    }

    public void Reboot()
    {
      Check(Terminal().Reboot(), "Reboot");
      // If the terminal does not yet answer after the reboot, this re-read throws
      // DeviceConnectionException.
      ReadIdentity();
    }

    public DateTime GetDateTime()
    {
      DateTime dateTime = new DateTime();
      Check(Terminal().GetDateTime(ref dateTime), "GetDateTime");
      return dateTime;
    }

    public void SetDateTime(DateTime dateTime)
    {
      Check(Terminal().SetDateTime(dateTime), "SetDateTime");
    }

    public Hashtable GetFullConfig()
    {
      string[] keys = new string[0];
      Check(Terminal().GetConfigKeys(ref keys), "GetConfigKeys");
      Hashtable configuration = new Hashtable();
      foreach (string key in keys)
      {
        // A refused key aborts the whole read with DeviceException, and no partial table is
        // returned.
        configuration[key] = GetConfig(key);
      }
      return configuration;
    }

    public void SetFullConfig(Hashtable configuration)
    {
      foreach (DictionaryEntry entry in configuration)
      {
        // Keys are written one at a time, so a refusal midway leaves the earlier keys changed; a
        // key or value that is not a string throws InvalidCastException.
        SetConfig((string)entry.Key, (string)entry.Value);
      }
    }

    public string GetConfig(string key)
    {
      string value = "";
      Check(Terminal().GetConfig(key, ref value), "GetConfig " + key);
      return value;
    }

    public void SetConfig(string key, string value)
    {
      Check(Terminal().SetConfig(key, value), "SetConfig " + key);
    }

    public void Update(string loadFile, string resultFile)
    {
      Check(Terminal().Update(loadFile, resultFile), "Update");
      ReadIdentity();
    }
  }
}
