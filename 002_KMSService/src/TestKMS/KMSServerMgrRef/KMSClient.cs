namespace TestKMS.KMSServerMgrRef {
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class KMSClient : System.ServiceModel.ClientBase<TestKMS.KMSServerMgrRef.KMSInterface>, TestKMS.KMSServerMgrRef.KMSInterface {
        
        public KMSClient() {
        }
        
        public KMSClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public KMSClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KMSClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KMSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int Load(uint I_ObjectID, uint I_KEY, int Algo) {
            return base.Channel.Load(I_ObjectID, I_KEY, Algo);
        }
        
        public int Generate(uint I_ObjectID, int Algo, int I_Length) {
            return base.Channel.Generate(I_ObjectID, Algo, I_Length);
        }
        
        public int Check(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT) {
            return base.Channel.Check(I_ObjectID, I_KEY, Algo, O_ObjectIDOUT);
        }
        
        public int Sign(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT) {
            return base.Channel.Sign(I_ObjectID, I_KEY, Algo, O_ObjectIDOUT);
        }
        
        public int Cipher(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT) {
            return base.Channel.Cipher(I_ObjectID, I_KEY, Algo, O_ObjectIDOUT);
        }
        
        public int Decipher(uint I_ObjectID, uint I_KEY, int Algo, uint O_ObjectIDOUT) {
            return base.Channel.Decipher(I_ObjectID, I_KEY, Algo, O_ObjectIDOUT);
        }
        
        public int Move(uint I_ObjectID, uint O_ObjectID) {
            return base.Channel.Move(I_ObjectID, O_ObjectID);
        }
        
        public int Write(uint I_ObjectID, int I_Info, byte[] I_Value) {
            return base.Channel.Write(I_ObjectID, I_Info, I_Value);
        }
        
        public int Read(uint I_ObjectID, int INFO, ref byte[] VALUE) {
            return base.Channel.Read(I_ObjectID, INFO, ref VALUE);
        }
        
        public int Store(uint I_ObjectID, uint I_KEY, int Algo) {
            return base.Channel.Store(I_ObjectID, I_KEY, Algo);
        }
        
        public int Erase(uint I_ObjectID) {
            return base.Channel.Erase(I_ObjectID);
        }
        
        public int Lock(uint I_ZoneID, uint I_KEY, int Algo) {
            return base.Channel.Lock(I_ZoneID, I_KEY, Algo);
        }
        
        public int Unlock(uint I_ZoneID, uint I_KEY, int Algo) {
            return base.Channel.Unlock(I_ZoneID, I_KEY, Algo);
        }
        
        public int CheckZone(uint I_ZoneID, uint I_KEY, int Algo) {
            return base.Channel.CheckZone(I_ZoneID, I_KEY, Algo);
        }
        
        public int SignZone(uint I_ZoneID, uint I_KEY, int Algo) {
            return base.Channel.SignZone(I_ZoneID, I_KEY, Algo);
        }
        
        public int Hash(uint I_ObjectID, byte[] seed, uint O_ObjectIDOUT, int Algo) {
            return base.Channel.Hash(I_ObjectID, seed, O_ObjectIDOUT, Algo);
        }
        
        public int Clear() {
            return base.Channel.Clear();
        }
        
        public int Unload(uint I_ObjectID) {
            return base.Channel.Unload(I_ObjectID);
        }
    }
}
