// Stand-in for the fingerprint terminal's COM client library (ACTIVE_MACILib) together with the terminal
// itself, in-process: only loopback addresses answer, nothing is sent over a network, and the SDK
// licence is always missing. See shared/standins.md and the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ACTIVE_MACILib
{
    public interface MARecord
    {
        void GetParam(string name, ref object value);
        void AddFinger(byte[] template, int index);
    }

    /// <summary>A record of finger templates, given back as they were put in.</summary>
    public class MARecordClass : MARecord
    {
        readonly Dictionary<string, object> mParams = new Dictionary<string, object>();

        public void GetParam(string name, ref object value)
        {
            value = mParams[name];
        }

        public void AddFinger(byte[] template, int index)
        {
            if (template == null || template.Length == 0)
            {
                throw new ArgumentException("empty template");
            }
            mParams["PK" + index] = template;
        }
    }

    public class MATerminalClass
    {
        public const short ILVOK = 0;
        public const short ILVERR_NO_ANSWER = -1;
        public const short ILVERR_BAD_PARAMETER = -2;
        public const short ILVERR_NO_LICENSE = -3;

        class Terminal
        {
            public string SerialNumber;
            public TimeSpan ClockOffset;
            public SortedDictionary<string, string> Config;
        }

        static readonly Dictionary<string, Terminal> sTerminals = new Dictionary<string, Terminal>();
        readonly Dictionary<string, object> mParams = new Dictionary<string, object>();

        public void SetParam(string name, object value)
        {
            mParams[name] = value;
        }

        string Param(string name)
        {
            object value;
            return mParams.TryGetValue(name, out value) && value != null ? value.ToString() : "";
        }

        bool Answers()
        {
            string address = Param("IPADRESS");
            return address == "localhost" || address.StartsWith("127.");
        }

        /// <summary>The terminal at IPADRESS:PORTNUMBER, or null when it does not answer.</summary>
        Terminal Find()
        {
            if (!Answers())
            {
                return null;
            }
            string name = Param("IPADRESS") + ":" + Param("PORTNUMBER");
            lock (sTerminals)
            {
                Terminal terminal;
                if (!sTerminals.TryGetValue(name, out terminal))
                {
                    terminal = new Terminal { SerialNumber = SerialNumberOf(name), Config = InitialConfig() };
                    sTerminals[name] = terminal;
                }
                return terminal;
            }
        }

        static string SerialNumberOf(string name)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(name));
                return (BitConverter.ToUInt32(hash, 0) % 100000000).ToString("D8");
            }
        }

        static SortedDictionary<string, string> InitialConfig()
        {
            SortedDictionary<string, string> config = new SortedDictionary<string, string>();
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal.cfg");
            foreach (string line in File.ReadAllLines(file))
            {
                int equal = line.IndexOf('=');
                if (!line.StartsWith("#") && equal > 0)
                {
                    config[line.Substring(0, equal)] = line.Substring(equal + 1);
                }
            }
            return config;
        }

        public short Ping(int timeout)
        {
            return Find() != null ? ILVOK : ILVERR_NO_ANSWER;
        }

        public void GetLicenseStatus(ref int status)
        {
            status = ILVERR_NO_LICENSE;
        }

        public int EnrolAndExport(MARecord record, short a, int b, short c, short d, short e, ref short terminalResult,
                                  ref int score, ref short index, ref short status, int timeout, int f)
        {
            return ILVERR_NO_LICENSE;
        }

        public int Authenticate(MARecord record, short a, short b, ref short authentication, int timeout, int c, int d)
        {
            return ILVERR_NO_LICENSE;
        }

        public int GetIdentity(ref string name, ref string version, ref string serialNumber)
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            name = terminal.Config["system/identity/name"];
            version = terminal.Config["system/identity/version"];
            serialNumber = terminal.SerialNumber;
            return ILVOK;
        }

        public int GetDateTime(ref DateTime value)
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            value = DateTime.Now + terminal.ClockOffset;
            return ILVOK;
        }

        public int SetDateTime(DateTime value)
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            terminal.ClockOffset = value - DateTime.Now;
            return ILVOK;
        }

        public int GetConfigKeys(ref string[] keys)
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            keys = new List<string>(terminal.Config.Keys).ToArray();
            return ILVOK;
        }

        public int GetConfig(string key, ref string value)
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            return terminal.Config.TryGetValue(key, out value) ? ILVOK : ILVERR_BAD_PARAMETER;
        }

        /// <summary>Keys are file/section/key; a key of another form is refused.</summary>
        public int SetConfig(string key, string value)
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            if (key == null || key.Split('/').Length != 3 || value == null)
            {
                return ILVERR_BAD_PARAMETER;
            }
            terminal.Config[key] = value;
            return ILVOK;
        }

        public int Reboot()
        {
            Terminal terminal = Find();
            if (terminal == null)
            {
                return ILVERR_NO_ANSWER;
            }
            return ILVOK;
        }

        /// <summary>Takes a request file and writes a response naming it, with its byte count and SHA-1.</summary>
        public int Update(string requestFile, string responseFile)
        {
            if (Find() == null)
            {
                return ILVERR_NO_ANSWER;
            }
            if (!File.Exists(requestFile) || new FileInfo(requestFile).Length == 0)
            {
                return ILVERR_BAD_PARAMETER;
            }
            byte[] request = File.ReadAllBytes(requestFile);
            using (SHA1 sha = SHA1.Create())
            {
                File.WriteAllText(responseFile, "request=" + Path.GetFileName(requestFile) + "\nbytes=" + request.Length
                                  + "\nsha1=" + BitConverter.ToString(sha.ComputeHash(request)).Replace("-", "") + "\n");
            }
            return ILVOK;
        }
    }
}
