using System;
using System.Collections;
using System.IO;
using Ralsalio.BioToolbox.NortaVia;
using Ralsalio.BioToolbox.NortaVia.Interfaces;
using Ralsalio.BioToolbox.NortaVia.ValsaRenDevice;
using Ralsalio.RalsalioAcquisition;
using Ralsalio.ValsaRen;
using Xunit;

namespace Security.Tests
{
    public class MADeviceTests
    {
        [Fact]
        public void ConnectReadsTheTerminalIdentity()
        {
            // Connecting raises RalsalioDeviceNotification exactly once and fills Name, Version
            // and Address, the last written as host:port.
            MADevice device = new MADevice("127.0.0.1", 11010, 5);
            int notifications = 0;
            device.RalsalioDeviceNotification += (sender, args) => notifications++;
            Assert.True(device.Connect());
            Assert.Equal(1, notifications);
            Assert.Equal("MA terminal", device.Name);
            Assert.Equal("1.0.0", device.Version);
            Assert.Equal("127.0.0.1:11010", device.Address);
            Hashtable informations = device.GetInformationsEx();
            // GetInformationsEx reports the same serial number under the SerialNumber key.
            Assert.Equal(device.SerialNumber, informations["SerialNumber"]);

            // Serial numbers follow the endpoint: another port gives a different one, and a new
            // object on the same port gives the same one.
            MADevice other = new MADevice("127.0.0.1", 11011, 5);
            Assert.True(other.Connect());
            Assert.NotEqual(device.SerialNumber, other.SerialNumber);
            MADevice same = new MADevice("127.0.0.1", 11010, 5);
            same.Connect();
            Assert.Equal(device.SerialNumber, same.SerialNumber);

            // Where no terminal answers, Connect reports failure by returning false, while the
            // calls in ATerminalThatDoesNotAnswerRaisesDeviceException throw instead.
            Assert.False(new MADevice("192.0.2.1", 11010, 5).Connect());
        }

        [Fact]
        public void DeviceInterfacesReachTheTerminal()
        {
            MADevice device = new MADevice("127.0.0.1", 11020, 5);
            // IsConnected is true here without any Connect call first.
            Assert.True(((IDevice)device).IsConnected());
            ((IDevice)device).Reboot();

            IRTCDevice rtc = device;
            DateTime past = new DateTime(2020, 1, 2, 3, 4, 5);
            rtc.SetDateTime(past);
            // The terminal's clock runs on from the time that was set, so the value read back only
            // has to fall within one minute after it.
            Assert.InRange(rtc.GetDateTime(), past, past.AddMinutes(1));

            IConfigDevice config = device;
            // The terminal starts with the biometrics timeout at 15.
            Assert.Equal("15", config.GetFullConfig()["app/biometrics/timeout"]);
            config.SetConfig("app/biometrics/timeout", "20");
            config.SetFullConfig(new Hashtable { { "app/biometrics/threshold", "7" }, { "app/network/dhcp", "1" } });
            // SetFullConfig adds to the configuration instead of replacing it: the timeout set to
            // 20 just before it survives next to the two new keys.
            Hashtable read = config.GetFullConfig();
            Assert.Equal("20", read["app/biometrics/timeout"]);
            Assert.Equal("7", read["app/biometrics/threshold"]);
            Assert.Equal("1", config.GetConfig("app/network/dhcp"));
            // A key the terminal doesn't have raises DeviceException instead of giving null.
            Assert.Throws<DeviceException>(() => config.GetConfig("missing/section/key"));

            IUpdateDevice update = device;
            string request = Path.GetTempFileName(), response = Path.GetTempFileName();
            File.WriteAllText(request, "firmware");
            // Update sends the request file and writes the terminal's answer to the response file;
            // the 8-character request text gives bytes=8 in that answer.
            update.Update(request, response);
            Assert.Contains("bytes=8", File.ReadAllText(response));
            File.Delete(request);
            // Once the request file is deleted, Update fails with DeviceException.
            Assert.Throws<DeviceException>(() => update.Update(request, response));
        }

        [Fact]
        public void ATerminalThatDoesNotAnswerRaisesDeviceException()
        {
            // On an address where nothing answers, every call throws DeviceConnectionException,
            // with no Connect call first.
            MADevice device = new MADevice("192.0.2.1", 11010, 5);
            Assert.Throws<DeviceConnectionException>(() => device.IsConnected());
            Assert.Throws<DeviceConnectionException>(() => device.Reboot());
            Assert.Throws<DeviceConnectionException>(() => device.GetDateTime());
            Assert.Throws<DeviceConnectionException>(() => device.SetDateTime(DateTime.Now));
            Assert.Throws<DeviceConnectionException>(() => device.GetFullConfig());
            Assert.Throws<DeviceConnectionException>(() => device.SetConfig("a/b/c", "1"));
            Assert.Throws<DeviceConnectionException>(() => device.Update("request", "response"));
        }
    }

    public class ValsaRenDeviceTests
    {
        [Fact]
        public void SettingsAreCheckedAndAcquisitionStopsAtTheLicence()
        {
            // SetActiveDevice takes a TCP settings string and hands it back unchanged; an empty
            // string raises NULLParameterException and a USB one raises InvalidParameterException.
            IEnrollmentDevice device = new ValsaRenDevice();
            device.SetActiveDevice("TCP;IP_Address=127.0.0.1;Port=11010");
            Assert.Equal("TCP;IP_Address=127.0.0.1;Port=11010", device.GetActiveDevice());
            Assert.Throws<NULLParameterException>(() => device.SetActiveDevice(""));
            Assert.Throws<InvalidParameterException>(() => device.SetActiveDevice("USB;1"));

            // The timeout must stay below 30: 29 is kept and 30 is refused. Consolidation can't be
            // turned off, and template format and coder algorithm value 1 are refused.
            device.SetTimeout(29);
            Assert.Equal(29, device.GetTimeout());
            Assert.Throws<InvalidParameterException>(() => device.SetTimeout(30));
            Assert.Throws<InvalidParameterException>(() => device.SetConsolidation(false));
            Assert.Throws<InvalidParameterException>(() => device.SetTemplateFormat((TemplateFormat)1));
            Assert.Throws<InvalidParameterException>(() => device.SetCoderAlgorithm((CoderAlgorithm)1));

            // Without a licence, both enrolment and verification stop with LicenseException.
            Assert.Throws<LicenseException>(() => device.Enroll());
            Assert.Throws<LicenseException>(() => device.CaptureVerify(new byte[] { 1 }));
        }
    }
}
