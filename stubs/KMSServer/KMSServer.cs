// Stand-in for the key-management server that KMS_Service.KMSdll reaches at
// net.tcp://localhost:8000/MyService: it hosts the KMSInterface contract of KMSdll.cs and keeps the
// working memory and the key store in this process. See shared/standins.md and the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace KMSServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class KMSMemory : KMSInterface
    {
        public const string Address = "net.tcp://localhost:8000/MyService";

        const int NONE = 0, AES_256 = 1, SHA1 = 3, RSA2048 = 4;
        const int TYPE = 0, DATA = 1, ZONE = 2;

        class StoredObject
        {
            public Dictionary<int, byte[]> Fields;
            public int Algo;
            public byte[] Check;
        }

        class ZoneMark
        {
            public int Algo;
            public byte[] Modulus;
            public byte[] Digest;
        }

        readonly object m_Sync = new object();
        readonly Dictionary<uint, Dictionary<int, byte[]>> m_Working = new Dictionary<uint, Dictionary<int, byte[]>>();
        readonly Dictionary<uint, StoredObject> m_Store = new Dictionary<uint, StoredObject>();
        readonly Dictionary<uint, ZoneMark> m_Signatures = new Dictionary<uint, ZoneMark>();
        readonly Dictionary<uint, ZoneMark> m_Locks = new Dictionary<uint, ZoneMark>();

        /// <summary>
        /// Hosts one instance for all callers, with Mono's default of 10 sessions raised. Mono's client
        /// connects when a channel is created, and Mono's listener reads one connection's preamble before
        /// it accepts the next, so a channel created and never used would stop every later caller: the
        /// public port therefore relays each connection to the host only once its caller sends something.
        /// Mono's listener also stops accepting after a session's connection is dropped, which happens
        /// whenever a caller's KMSdll is collected: the relay keeps the host side of each one open.
        /// </summary>
        public static ServiceHost Open(string address)
        {
            // Mono serves each open session with a blocking pool thread: keep enough of them ready.
            ThreadPool.SetMinThreads(200, 200);
            Uri l_Public = new Uri(address);
            int l_InnerPort = l_Public.Port + 1;
            ServiceHost host = new ServiceHost(new KMSMemory());
            NetTcpBinding l_Binding = new NetTcpBinding(SecurityMode.None) { MaxConnections = 10000, ListenBacklog = 10000 };
            host.AddServiceEndpoint(typeof(KMSInterface), l_Binding, l_Public,
                                    new UriBuilder(l_Public) { Port = l_InnerPort }.Uri);
            ServiceThrottlingBehavior throttle = host.Description.Behaviors.Find<ServiceThrottlingBehavior>();
            if (throttle == null)
            {
                throttle = new ServiceThrottlingBehavior();
                host.Description.Behaviors.Add(throttle);
            }
            throttle.MaxConcurrentSessions = 10000;
            throttle.MaxConcurrentCalls = 1000;
            throttle.MaxConcurrentInstances = 10000;
            host.Open();
            TcpListener l_Listener = new TcpListener(IPAddress.Loopback, l_Public.Port);
            l_Listener.Start();
            host.Closed += (sender, args) => l_Listener.Stop();
            Background(() =>
            {
                while (true)
                {
                    TcpClient l_Caller = l_Listener.AcceptTcpClient();
                    Background(() => Relay(l_Caller, l_InnerPort));
                }
            });
            return host;
        }

        static void Background(ThreadStart i_Start)
        {
            new Thread(i_Start) { IsBackground = true }.Start();
        }

        static readonly List<TcpClient> s_Held = new List<TcpClient>();

        static void Relay(TcpClient i_Caller, int i_InnerPort)
        {
            using (i_Caller)
            {
                NetworkStream l_Caller = i_Caller.GetStream();
                byte[] l_First = new byte[1];
                if (l_Caller.Read(l_First, 0, 1) <= 0)
                {
                    return;
                }
                TcpClient l_Inner = new TcpClient("127.0.0.1", i_InnerPort);
                lock (s_Held)
                {
                    s_Held.Add(l_Inner);
                }
                NetworkStream l_Host = l_Inner.GetStream();
                l_Host.Write(l_First, 0, 1);
                Background(() => Copy(l_Host, l_Caller));
                Copy(l_Caller, l_Host);
            }
        }

        static void Copy(Stream i_From, Stream i_To)
        {
            try
            {
                byte[] l_Buffer = new byte[8192];
                int l_Count;
                while ((l_Count = i_From.Read(l_Buffer, 0, l_Buffer.Length)) > 0)
                {
                    i_To.Write(l_Buffer, 0, l_Count);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        static void Main()
        {
            ServiceHost host = Open(Address);
            Console.WriteLine("KMS stand-in listening on " + Address + ". Press Enter to stop.");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            host.Close();
        }

        int Run(Func<int> i_Call)
        {
            lock (m_Sync)
            {
                try
                {
                    return i_Call();
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        Dictionary<int, byte[]> Working(uint i_Id)
        {
            Dictionary<int, byte[]> l_Object;
            if (!m_Working.TryGetValue(i_Id, out l_Object))
            {
                throw new KeyNotFoundException("object " + i_Id + " is not in working memory");
            }
            return l_Object;
        }

        Dictionary<int, byte[]> WorkingOrNew(uint i_Id)
        {
            if (!m_Working.ContainsKey(i_Id))
            {
                m_Working[i_Id] = new Dictionary<int, byte[]>();
            }
            return m_Working[i_Id];
        }

        static byte[] Data(Dictionary<int, byte[]> i_Object)
        {
            byte[] l_Data;
            return i_Object.TryGetValue(DATA, out l_Data) ? l_Data : new byte[0];
        }

        static uint ZoneOf(Dictionary<int, byte[]> i_Object)
        {
            byte[] l_Zone;
            return i_Object.TryGetValue(ZONE, out l_Zone) && l_Zone.Length >= 4 ? BitConverter.ToUInt32(l_Zone, 0) : 0;
        }

        static RSACryptoServiceProvider Rsa(byte[] i_KeyData)
        {
            RSACryptoServiceProvider l_Rsa = new RSACryptoServiceProvider();
            l_Rsa.FromXmlString(System.Text.Encoding.UTF8.GetString(i_KeyData));
            return l_Rsa;
        }

        /// <summary>The modulus of an RSA key object, shared by both halves of one pair; null without a key.</summary>
        byte[] PairOf(uint i_Key, int i_Algo)
        {
            if (i_Algo == NONE)
            {
                return null;
            }
            if (i_Algo != RSA2048)
            {
                throw new NotSupportedException("algorithm " + i_Algo);
            }
            using (RSACryptoServiceProvider l_Rsa = Rsa(Data(Working(i_Key))))
            {
                return l_Rsa.ExportParameters(false).Modulus;
            }
        }

        byte[] Transform(byte[] i_Data, uint i_Key, int i_Algo, bool i_Encrypt)
        {
            if (i_Algo == NONE)
            {
                return i_Data;
            }
            byte[] l_Key = Data(Working(i_Key));
            if (i_Algo == RSA2048)
            {
                using (RSACryptoServiceProvider l_Rsa = Rsa(l_Key))
                {
                    return i_Encrypt ? l_Rsa.Encrypt(i_Data, true) : l_Rsa.Decrypt(i_Data, true);
                }
            }
            if (i_Algo != AES_256)
            {
                throw new NotSupportedException("algorithm " + i_Algo);
            }
            using (Aes l_Aes = Aes.Create())
            {
                byte[] l_Iv = new byte[16];
                if (l_Key.Length >= 48)
                {
                    Array.Copy(l_Key, 32, l_Iv, 0, 16);
                }
                l_Aes.Key = l_Key.Take(32).ToArray();
                l_Aes.IV = l_Iv;
                ICryptoTransform l_Transform = i_Encrypt ? l_Aes.CreateEncryptor() : l_Aes.CreateDecryptor();
                return l_Transform.TransformFinalBlock(i_Data, 0, i_Data.Length);
            }
        }

        static byte[] Digest(byte[] i_Modulus, IEnumerable<KeyValuePair<uint, byte[]>> i_Contents)
        {
            using (MemoryStream l_Stream = new MemoryStream())
            {
                if (i_Modulus != null)
                {
                    l_Stream.Write(i_Modulus, 0, i_Modulus.Length);
                }
                foreach (KeyValuePair<uint, byte[]> l_Item in i_Contents)
                {
                    l_Stream.Write(BitConverter.GetBytes(l_Item.Key), 0, 4);
                    l_Stream.Write(l_Item.Value, 0, l_Item.Value.Length);
                }
                using (SHA256 l_Sha = SHA256.Create())
                {
                    return l_Sha.ComputeHash(l_Stream.ToArray());
                }
            }
        }

        byte[] ZoneDigest(uint i_Zone, byte[] i_Modulus)
        {
            return Digest(i_Modulus, m_Store.Where(l_Item => ZoneOf(l_Item.Value.Fields) == i_Zone)
                                            .OrderBy(l_Item => l_Item.Key)
                                            .Select(l_Item => new KeyValuePair<uint, byte[]>(l_Item.Key, Data(l_Item.Value.Fields))));
        }

        static byte[] CheckValue(byte[] i_Plain)
        {
            using (SHA256 l_Sha = SHA256.Create())
            {
                return l_Sha.ComputeHash(i_Plain);
            }
        }

        public int Write(uint I_ObjectID, int I_Info, byte[] I_Value)
        {
            return Run(() => { WorkingOrNew(I_ObjectID)[I_Info] = (byte[])I_Value.Clone(); return 0; });
        }

        public int Read(uint I_ObjectID, int INFO, ref byte[] VALUE)
        {
            byte[] l_Value = null;
            int l_Ret = Run(() => { l_Value = (byte[])Working(I_ObjectID)[INFO].Clone(); return 0; });
            if (l_Ret == 0)
            {
                VALUE = l_Value;
            }
            return l_Ret;
        }

        public int Generate(uint I_ObjectID, int Algo, int I_Length)
        {
            return Run(() =>
            {
                if (Algo == RSA2048)
                {
                    using (RSACryptoServiceProvider l_Rsa = new RSACryptoServiceProvider(I_Length))
                    {
                        WorkingOrNew(I_ObjectID)[DATA] = System.Text.Encoding.UTF8.GetBytes(l_Rsa.ToXmlString(false));
                        WorkingOrNew(I_ObjectID + 1)[DATA] = System.Text.Encoding.UTF8.GetBytes(l_Rsa.ToXmlString(true));
                    }
                    return 0;
                }
                if (Algo == AES_256)
                {
                    byte[] l_Key = new byte[I_Length / 8];
                    using (RandomNumberGenerator l_Random = RandomNumberGenerator.Create())
                    {
                        l_Random.GetBytes(l_Key);
                    }
                    WorkingOrNew(I_ObjectID)[DATA] = l_Key;
                    return 0;
                }
                return -1;
            });
        }

        public int Hash(uint I_ObjectID, byte[] seed, uint O_ObjectIDOUT, int Algo)
        {
            return Run(() =>
            {
                if (Algo != SHA1)
                {
                    return -1;
                }
                using (SHA1 l_Sha = System.Security.Cryptography.SHA1.Create())
                {
                    WorkingOrNew(O_ObjectIDOUT)[DATA] = l_Sha.ComputeHash(seed);
                }
                return 0;
            });
        }

        public int Store(uint I_ObjectID, uint I_KEY, int Algo)
        {
            return Run(() =>
            {
                Dictionary<int, byte[]> l_Fields = new Dictionary<int, byte[]>(Working(I_ObjectID));
                byte[] l_Plain = Data(l_Fields);
                l_Fields[DATA] = Transform(l_Plain, I_KEY, Algo, true);
                m_Store[I_ObjectID] = new StoredObject { Fields = l_Fields, Algo = Algo, Check = Algo == AES_256 ? CheckValue(l_Plain) : null };
                return 0;
            });
        }

        public int Load(uint I_ObjectID, uint I_KEY, int Algo)
        {
            return Run(() =>
            {
                StoredObject l_Stored;
                if (!m_Store.TryGetValue(I_ObjectID, out l_Stored) || l_Stored.Algo != Algo || m_Locks.ContainsKey(ZoneOf(l_Stored.Fields)))
                {
                    return -1;
                }
                byte[] l_Plain = Transform(Data(l_Stored.Fields), I_KEY, Algo, false);
                if (l_Stored.Check != null && !l_Stored.Check.SequenceEqual(CheckValue(l_Plain)))
                {
                    return -1;
                }
                Dictionary<int, byte[]> l_Fields = new Dictionary<int, byte[]>(l_Stored.Fields);
                l_Fields[DATA] = l_Plain;
                m_Working[I_ObjectID] = l_Fields;
                return 0;
            });
        }

        public int Unload(uint I_ObjectID)
        {
            return Run(() => { m_Working.Remove(I_ObjectID); return 0; });
        }

        public int Clear()
        {
            return Run(() => { m_Working.Clear(); return 0; });
        }

        public int Erase(uint I_ObjectID)
        {
            return Run(() =>
            {
                if (!m_Store.Remove(I_ObjectID))
                {
                    return -1;
                }
                m_Working.Remove(I_ObjectID);
                return 0;
            });
        }

        public int SignZone(uint I_ZoneID, uint I_KEY, int Algo)
        {
            return Run(() =>
            {
                byte[] l_Modulus = PairOf(I_KEY, Algo);
                m_Signatures[I_ZoneID] = new ZoneMark { Algo = Algo, Digest = ZoneDigest(I_ZoneID, l_Modulus) };
                return 0;
            });
        }

        public int CheckZone(uint I_ZoneID, uint I_KEY, int Algo)
        {
            return Run(() =>
            {
                ZoneMark l_Mark;
                if (!m_Signatures.TryGetValue(I_ZoneID, out l_Mark) || l_Mark.Algo != Algo)
                {
                    return -1;
                }
                return l_Mark.Digest.SequenceEqual(ZoneDigest(I_ZoneID, PairOf(I_KEY, Algo))) ? 0 : -1;
            });
        }

        public int Lock(uint I_ZoneID, uint I_KEY, int Algo)
        {
            return Run(() => { m_Locks[I_ZoneID] = new ZoneMark { Algo = Algo, Modulus = PairOf(I_KEY, Algo) }; return 0; });
        }

        public int Unlock(uint I_ZoneID, uint I_KEY, int Algo)
        {
            return Run(() =>
            {
                ZoneMark l_Lock;
                if (!m_Locks.TryGetValue(I_ZoneID, out l_Lock))
                {
                    return 0;
                }
                byte[] l_Modulus = PairOf(I_KEY, Algo);
                if (l_Lock.Algo != Algo || (l_Modulus != null && !l_Modulus.SequenceEqual(l_Lock.Modulus)))
                {
                    return -1;
                }
                m_Locks.Remove(I_ZoneID);
                return 0;
            });
        }

        public int Cipher(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT)
        {
            return Run(() => { WorkingOrNew(O_ObjectIDOUT)[DATA] = Transform(Data(Working(I_ObjectID)), I_KEY, Algo, true); return 0; });
        }

        public int Decipher(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT)
        {
            return Run(() => { WorkingOrNew(O_ObjectIDOUT)[DATA] = Transform(Data(Working(I_ObjectID)), I_KEY, Algo, false); return 0; });
        }

        byte[] ObjectDigest(uint i_Id, uint i_Key, int i_Algo)
        {
            return Digest(PairOf(i_Key, i_Algo), new[] { new KeyValuePair<uint, byte[]>(i_Id, Data(Working(i_Id))) });
        }

        public int Sign(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT)
        {
            return Run(() => { WorkingOrNew(O_ObjectIDOUT)[DATA] = ObjectDigest(I_ObjectID, I_KEY, Algo); return 0; });
        }

        public int Check(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT)
        {
            return Run(() => Data(Working(O_ObjectIDOUT)).SequenceEqual(ObjectDigest(I_ObjectID, I_KEY, Algo)) ? 0 : -1);
        }

        public int Move(uint I_ObjectID, uint O_ObjectID)
        {
            return Run(() =>
            {
                m_Working[O_ObjectID] = Working(I_ObjectID);
                m_Working.Remove(I_ObjectID);
                return 0;
            });
        }
    }
}
