namespace TestKMS.KMSServerMgrRef {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KMSServerMgrRef.KMSInterface")]
    public interface KMSInterface {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Load", ReplyAction="http://tempuri.org/KMSInterface/LoadResponse")]
        int Load(uint I_ObjectID, uint I_KEY, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Generate", ReplyAction="http://tempuri.org/KMSInterface/GenerateResponse")]
        int Generate(uint I_ObjectID, int Algo, int I_Length);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Check", ReplyAction="http://tempuri.org/KMSInterface/CheckResponse")]
        int Check(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Sign", ReplyAction="http://tempuri.org/KMSInterface/SignResponse")]
        int Sign(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Cipher", ReplyAction="http://tempuri.org/KMSInterface/CipherResponse")]
        int Cipher(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Decipher", ReplyAction="http://tempuri.org/KMSInterface/DecipherResponse")]
        int Decipher(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Move", ReplyAction="http://tempuri.org/KMSInterface/MoveResponse")]
        int Move(uint I_ObjectID, uint O_ObjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Write", ReplyAction="http://tempuri.org/KMSInterface/WriteResponse")]
        int Write(uint I_ObjectID, int I_Info, byte[] I_Value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Read", ReplyAction="http://tempuri.org/KMSInterface/ReadResponse")]
        int Read(uint I_ObjectID, int INFO, ref byte[] VALUE);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Store", ReplyAction="http://tempuri.org/KMSInterface/StoreResponse")]
        int Store(uint I_ObjectID, uint I_KEY, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Erase", ReplyAction="http://tempuri.org/KMSInterface/EraseResponse")]
        int Erase(uint I_ObjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Lock", ReplyAction="http://tempuri.org/KMSInterface/LockResponse")]
        int Lock(uint I_ZoneID, uint I_KEY, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Unlock", ReplyAction="http://tempuri.org/KMSInterface/UnlockResponse")]
        int Unlock(uint I_ZoneID, uint I_KEY, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/CheckZone", ReplyAction="http://tempuri.org/KMSInterface/CheckZoneResponse")]
        int CheckZone(uint I_ZoneID, uint I_KEY, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/SignZone", ReplyAction="http://tempuri.org/KMSInterface/SignZoneResponse")]
        int SignZone(uint I_ZoneID, uint I_KEY, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Hash", ReplyAction="http://tempuri.org/KMSInterface/HashResponse")]
        int Hash(uint I_ObjectID, byte[] seed, uint O_ObjectIDOUT, int Algo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Clear", ReplyAction="http://tempuri.org/KMSInterface/ClearResponse")]
        int Clear();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/KMSInterface/Unload", ReplyAction="http://tempuri.org/KMSInterface/UnloadResponse")]
        int Unload(uint I_ObjectID);
    }
}
