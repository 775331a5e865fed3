using System.Runtime.InteropServices;
using System;
using System.Net;
using System.ServiceModel;  // Must have a reference to System.ServiceModel.dll

namespace KMS_Service
{
	[ComVisible(true)]
	[Guid("24A4FD45-68AF-4163-95D9-3F6DD524FD95")]
	public class KMSdll : KMSdllInterface, IDisposable
	{
		KMSInterface m_proxy;
		string endPointAddr = "";


        public KMSdll()
        {
            IPHostEntry IPHostInfo;
            string IPAddress;
            IPHostInfo = Dns.GetHostEntry(Dns.GetHostName());
            IPAddress = IPHostInfo.AddressList[0].ToString();

            endPointAddr = "net.tcp://localhost:8000/MyService";
			
            NetTcpBinding b = new NetTcpBinding();
			b.TransactionFlow = false;
            b.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
            b.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
            b.Security.Mode = SecurityMode.None;

            EndpointAddress ea = new EndpointAddress(endPointAddr);
            m_proxy = ChannelFactory<KMSInterface>.CreateChannel(b, ea);
        }

		/// <summary>
		/// Closes the channel to the service.
		/// </summary>
		public void Dispose()
		{
			IClientChannel channel = (IClientChannel)m_proxy;
			if (channel.State == CommunicationState.Faulted)
				channel.Abort();
			else
				channel.Close();
		}

		public int Load( UInt32 I_ObjectID, UInt32 I_KEY, algorithm Algo)
		{		
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Load(I_ObjectID,I_KEY,algo);
			return res;
		}

		public int Generate(UInt32 I_ObjectID, algorithm Algo, int I_Length)
		{
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Generate(I_ObjectID,algo,I_Length);
			return res;
		}

		public int Check(UInt32 I_ObjectID , UInt32 I_KEY, algorithm Algo, UInt32 O_ObjectIDOUT)
		{
			int res = 0;
			int algo  = 0 ;
			algo = AlgotoInteger(Algo);

			res =  m_proxy.Check(I_ObjectID,I_KEY,algo,O_ObjectIDOUT);
			return res;
		}

		public int Sign(UInt32 I_ObjectID, UInt32 I_KEY, algorithm Algo, UInt32 O_ObjectIDOUT)
		{
			int res = 0;
			int algo = 0;

            algo = AlgotoInteger(Algo);

			res =  m_proxy.Sign(I_ObjectID,I_KEY,algo,  O_ObjectIDOUT);
			return res;
		}

		public int Cipher(UInt32 I_ObjectID, UInt32 I_KEY, algorithm Algo, UInt32 O_ObjectIDOUT)
		{
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Cipher(I_ObjectID,I_KEY,algo,O_ObjectIDOUT);

			return res;
		}

		public int Decipher(UInt32 I_ObjectID, UInt32 I_KEY, algorithm Algo, UInt32 O_ObjectIDOUT)
		{
    			int res = 0;
			int algo =0;
	        	algo = AlgotoInteger(Algo);
			res = m_proxy.Decipher(I_ObjectID, I_KEY, algo, O_ObjectIDOUT);
			return res;
		}

		public int Erase(UInt32 I_ObjectID)
		{
			int res = 0;
			res = m_proxy.Erase(I_ObjectID);
			return res;
		}

		public int Read(UInt32 I_ObjectID , InfoType INFO, ref Byte[] VALUE)
		{
			int res = 0;
			int info;
			info = InfotypetoInteger (INFO);
			res = m_proxy.Read(I_ObjectID, info,  ref VALUE);
			return res;
		}

		public int Write(UInt32 I_ObjectID, InfoType INFO, Byte[] I_Value)
		{
			int res = 0;
			int info = 0;
			info = InfotypetoInteger(INFO);
			res = m_proxy.Write(I_ObjectID,info,I_Value);
			return res;
		}

		public int Move(UInt32 I_ObjectID, UInt32 O_ObjectID)
		{
			int res = 0;
			res = m_proxy.Move(I_ObjectID,O_ObjectID);
			return res;
		}

		public int Lock(UInt32 I_ZoneID, UInt32 I_KEY, algorithm Algo)
		{
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Lock(I_ZoneID,I_KEY,algo);
			return res;
		}

		public int Unlock(UInt32 I_ZoneID, UInt32 I_KEY, algorithm Algo)
		{
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Unlock(I_ZoneID, I_KEY,algo);
			return res;
		}

		public int Store(UInt32 I_ObjectID, UInt32 I_KEY, algorithm Algo)
		{
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Store(I_ObjectID,I_KEY,algo);
			return res;
		}

		public int Hash(UInt32 I_ObjectID, algorithm Algo, Byte[] Seed, UInt32 I_ObjectIDOUT)
		{ 
			int res = 0;
			int algo = 0;
			algo = AlgotoInteger(Algo);
			res = m_proxy.Hash(I_ObjectID, Seed, I_ObjectIDOUT, algo);
		    
			return res;
		}
	    
		public int CheckZone(UInt32 I_ZoneID, algorithm Algo, UInt32 I_KEY)
        
		{
			int res;
			int algo;
			algo = AlgotoInteger(Algo);
            res = m_proxy.CheckZone(I_ZoneID, I_KEY, algo);
			return res;
		}
	    
		public int SignZone(UInt32 I_ZoneID, algorithm Algo, UInt32 I_KEY)
		{
			int res = 0;
			int algo= 0;
			algo= AlgotoInteger(Algo);
			res = m_proxy.SignZone(I_ZoneID, I_KEY, algo);
			return res;
		}
	    
		public int Clear()
		{
			int res =0;
			res = m_proxy.Clear();
			return res;
		}
	    
		public int Unload(UInt32 I_ObjectID)
		{
			int res = 0;
			res = m_proxy.Unload(I_ObjectID);
			return res;
		}

		private int InfotypetoInteger(InfoType i__infoType)
		{
			if (i__infoType == InfoType.DATA)
				return 1;

			if (i__infoType == InfoType.EndValidityUpdatable)
				return 11;

			if (i__infoType == InfoType.Erasable)
				return 5;

			if (i__infoType == InfoType.Exportable)
				return 3;

			if (i__infoType == InfoType.Loadable)
				return 14;

			if (i__infoType == InfoType.OverWritable)
				return 4;

			if (i__infoType == InfoType.RightsChangeable)
				return 6;

			if (i__infoType == InfoType.StartValidityUpdatable)
				return 10;

			if (i__infoType == InfoType.TYPE)
				return 0;

			if (i__infoType == InfoType.TypeUpdatable)
				return 13;

			if (i__infoType == InfoType.UsableForCipher)
				return 7;

			if (i__infoType == InfoType.UsableForSignatureCheck)
				return 9;

			if (i__infoType == InfoType.UsableForSigning)
				return 8;

			if (i__infoType == InfoType.VersionUpdatable)
				return 12;

			if (i__infoType == InfoType.ZONE)
				return 2;

			return 1;
			
		}

		private int AlgotoInteger(algorithm algo)
		{
			
			if (algo == algorithm.AES_256)
				return 1;

			if (algo == algorithm.DES3)
				return 2;

			if (algo == algorithm.NONE)
				return 0;

			if (algo == algorithm.RSA2048)
				return 4;

			if (algo == algorithm.SHA1)
				return 3;

			return -1;

		}

	}
}

[ServiceContract(ConfigurationName = "KMSInterface")]
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface KMSInterface
{
	[OperationContract(Action = "http://tempuri.org/KMSInterface/Load", ReplyAction = "http://tempuri.org/KMSInterface/LoadResponse")]
	int Load(UInt32 I_ObjectID, UInt32 I_KEY, int Algo);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Generate", ReplyAction = "http://tempuri.org/KMSInterface/GenerateResponse")]
	int Generate(UInt32 I_ObjectID, int Algo, int I_Length);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Check", ReplyAction = "http://tempuri.org/KMSInterface/CheckResponse")]
	int Check(UInt32 I_ObjectID, UInt32 I_KEY, int Algo, UInt32 O_ObjectIDOUT);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Sign", ReplyAction = "http://tempuri.org/KMSInterface/SignResponse")]
	int Sign(UInt32 I_ObjectID, UInt32 I_KEY, int Algo, UInt32 O_ObjectIDOUT);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Cipher", ReplyAction = "http://tempuri.org/KMSInterface/CipherResponse")]
	int Cipher(UInt32 I_ObjectID, UInt32 I_KEY, int Algo, UInt32 O_ObjectIDOUT);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Decipher", ReplyAction = "http://tempuri.org/KMSInterface/DecipherResponse")]
	 int Decipher(UInt32 I_ObjectID, UInt32 I_KEY, int Algo, UInt32 O_ObjectIDOUT);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Move", ReplyAction = "http://tempuri.org/KMSInterface/MoveResponse")]
	 int Move(UInt32 I_ObjectID, UInt32 O_ObjectID);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Write", ReplyAction = "http://tempuri.org/KMSInterface/WriteResponse")]
	 int Write(UInt32 I_ObjectID, int I_Info, Byte[] I_Value);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Read", ReplyAction = "http://tempuri.org/KMSInterface/ReadResponse")]
	 int Read(UInt32 I_ObjectID, int INFO, ref Byte[] VALUE);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Store", ReplyAction = "http://tempuri.org/KMSInterface/StoreResponse")]
	 int Store(UInt32 I_ObjectID, UInt32 I_KEY, int Algo);
	
	[OperationContract(Action = "http://tempuri.org/KMSInterface/Erase", ReplyAction = "http://tempuri.org/KMSInterface/EraseResponse")]
	 int Erase(UInt32 I_ObjectID);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Lock", ReplyAction = "http://tempuri.org/KMSInterface/LockResponse")]
	 int Lock(UInt32 I_ZoneID, UInt32 I_KEY, int Algo);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Unlock", ReplyAction = "http://tempuri.org/KMSInterface/UnlockResponse")]
	int Unlock(UInt32 I_ZoneID, UInt32 I_KEY, int Algo);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/CheckZone", ReplyAction = "http://tempuri.org/KMSInterface/CheckZoneResponse")]
	 int CheckZone(UInt32 I_ZoneID, UInt32 I_KEY, int Algo);
	
	[OperationContract(Action = "http://tempuri.org/KMSInterface/SignZone", ReplyAction = "http://tempuri.org/KMSInterface/SignZoneResponse")]
	 int SignZone(UInt32 I_ZoneID, UInt32 I_KEY, int Algo);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Hash", ReplyAction = "http://tempuri.org/KMSInterface/HashResponse")]
	 int Hash(UInt32 I_ObjectID, Byte[] seed, UInt32 O_ObjectIDOUT, int Algo);

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Clear", ReplyAction = "http://tempuri.org/KMSInterface/ClearResponse")]
	 int Clear();

	[OperationContract(Action = "http://tempuri.org/KMSInterface/Unload", ReplyAction = "http://tempuri.org/KMSInterface/UnloadResponse")]
	int Unload(UInt32 I_ObjectID);
}
