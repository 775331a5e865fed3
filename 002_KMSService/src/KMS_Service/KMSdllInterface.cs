/*
 * Declares the COM-visible contract that KMSdll implements: enums plus an interface whose
 * operations act on objects and zones named by UInt32 ids and return an int status. KMSdll turns
 * each algorithm or InfoType argument into an int and forwards the call to its WCF service proxy.
 */
using System;
using System.Runtime.InteropServices;

namespace KMS_Service
{
    
    [Guid("501759C8-81C8-46e5-8729-4DA27D7AB6B5")]
    [ComVisible(true)]
    public enum crypto_object_type
    {
        NOT_SET = 0,
        DES3_key = 1,
        AES_key = 2,
        RSA_pub_key = 3,
        RSA_priv_key = 4
    }

    [Guid("DC1B5D36-ABF3-4ad3-93D0-695A2989AAB8")]
    [ComVisible(true)]
    public enum algorithm
    {
        /// <summary>
        /// The later members take implicit values 1 to 4, the same integers AlgotoInteger sends; a
        /// value outside this enum goes out as -1.
        /// </summary>
        NONE = 0,
        AES_256,
        DES3,
        SHA1,
        RSA2048,
    }
    
    [Guid("DB7B2433-2B54-4bcb-9104-217EA9FED874")]
    [ComVisible(true)]
    public enum InfoType
    {
        /// <summary>
        /// KMSdll maps each member to its own number, but sends any unrecognised value as 1, the
        /// DATA code.
        /// </summary>
        TYPE = 0,
        DATA = 1,
        ZONE = 2,
        Exportable = 3,
        OverWritable = 4,
        Erasable = 5,
        RightsChangeable = 6,
        UsableForCipher = 7,
        UsableForSigning = 8,
        UsableForSignatureCheck = 9,
        StartValidityUpdatable = 10,
        EndValidityUpdatable = 11,
        VersionUpdatable = 12,
        TypeUpdatable = 13,
        Loadable = 14
    }
    

    [Guid("EC8B439C-8F7F-439f-8115-81F0ACE610AC")]
    [ComVisible(true)]
    public interface KMSdllInterface
    {
        int Load([In] UInt32 I_ObjectID, [In] UInt32 I_KEY, [In] algorithm Algo);

        int Generate([In] UInt32 I_ObjectID, [In] algorithm Algo, int I_Length);

        int Check([In] UInt32 I_ObjectID, [In] UInt32 I_KEY, [In] algorithm Algo, [In] UInt32 O_ObjectIDOUT);

        int Sign([In] UInt32 I_ObjectID, [In] UInt32 I_KEY, [In] algorithm Algo, [In] UInt32 O_ObjectIDOUT);

        int Cipher([In] UInt32 I_ObjectID, [In] UInt32 I_KEY, [In] algorithm Algo, [In] UInt32 O_ObjectIDOUT);

        int Decipher([In] UInt32 I_ObjectID, [In] UInt32 I_KEY, [In] algorithm Algo, [In] UInt32 O_ObjectIDOUT);
 
        int Erase([In] UInt32 I_ObjectID);

        /// <summary>
        /// VALUE is passed by ref so the service's reply can replace the caller's buffer.
        /// </summary>
        int Read([In] UInt32 I_ObjectID, [In]InfoType INFO, ref Byte[] VALUE);

        int Write([In] UInt32 I_ObjectID, [In] InfoType INFO, [In] Byte[] I_Value);

        int Move([In] UInt32 I_ObjectID, [In] UInt32 O_ObjectID);

        int Lock([In] UInt32 I_ZoneID, [In] UInt32 I_KEY, [In] algorithm Algo);

        int Unlock([In] UInt32 I_ZoneID, [In] UInt32 I_KEY, [In] algorithm Algo);

        int Store([In] UInt32 I_ObjectID, [In] UInt32 I_KEY, [In] algorithm Algo);

        /// <summary>
        /// KMSdll passes Seed second and Algo last to the service.
        /// </summary>
        int Hash([In] UInt32 I_ObjectID, [In] algorithm Algo, [In] Byte[] Seed, [In] UInt32 I_ObjectIDOUT);

        /// <summary>
        /// Algo comes before I_KEY here; the service contract takes the key first, so KMSdll swaps
        /// them.
        /// </summary>
        int CheckZone([In] UInt32 I_ZoneID, [In] algorithm Algo, [In] UInt32 I_KEY);

        int SignZone([In] UInt32 I_ZoneID, [In] algorithm Algo, [In] UInt32 I_KEY);

        int Clear();

        int Unload([In] UInt32 I_ObjectID);
    }

}
