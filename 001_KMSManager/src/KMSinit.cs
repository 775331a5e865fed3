/*
 * Sets up a key store through a KMS_Service.KMSdll object and fills it with keys, and exposes
 * these steps to COM callers through IKMSinit. InitKMS must run first, because it creates the
 * KMSdll instance and chooses the two algorithms from the security level, and both later public
 * methods depend on that shared state. GenerateKMS derives an admin key from the administrator
 * password, generates the admin, read and write keys, stores them wrapped under one another, and
 * signs ZONE1. InitDefaultKey authenticates the same password through KMSMAdmin, loads the read
 * and write pairs back, verifies ZONE1, writes fixed default card keys into ZONE3 through
 * WriteKey, then signs and locks ZONE3 and signs ZONE1 again. Each method stops at the first
 * failing call and returns a CSTClass code for that step.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace KMS_Manager
{   
    /// <summary>
    /// The fixed Guid is the identity COM clients use to reach this class, so changing it breaks
    /// existing registrations; ComVisible(true) exposes the class to COM.
    /// </summary>
    [Guid("A15B1731-4570-4c4d-B07B-38FBE8798258"), ComVisible(true)]
    public class KMSinit : IKMSinit
    {
        /// <summary>
        /// Converted with CSTClass.StrToByteArray and written as the DATA of ID_KMS_MANAGER_VERSION
        /// during GenerateKMS.
        /// </summary>
        private const String m__kms_manager_version = "1.0";
        /// <summary>
        /// Shared KMS handle, null until InitKMS creates it; GenerateKMS or InitDefaultKey called
        /// before InitKMS throw NullReferenceException when they first use it.
        /// </summary>
        private KMS_Service.KMSdll m__KMSIntObject;
        /// <summary>
        /// GenerateKMS accepts only 10 and 0 and writes this value as the DATA of
        /// ID_SECURITY_LEVEL.
        /// </summary>
        private int m__security_level;
        /// <summary>
        /// Algorithm passed to Store and Load for ID_PRIV_READ and ID_PRIV_WRITE under their PPH
        /// keys: AES_256 at level 10, NONE otherwise.
        /// </summary>
        private KMS_Service.algorithm m__store_algo;
        /// <summary>
        /// Algorithm passed to Store of the PPH read and write keys under ID_PUB_ADMIN, and to
        /// SignZone, CheckZone and Lock: RSA2048 at level 10, NONE otherwise.
        /// </summary>
        private KMS_Service.algorithm m__store;

        ///<summary>
        /// Init the KMS object and the security level
        ///</summary>
        ///<param name="i__security_level"> Security level key securisation (in register boot)</param>
        public void InitKMS([In] int i__security_level)
        {
            // A fresh KMSdll is created on every call, so calling InitKMS again replaces the
            // handle that earlier calls worked with.
            m__KMSIntObject =  new KMS_Service.KMSdll();
            m__security_level = i__security_level;
            // Any level other than 10, valid or not, yields NONE here; GenerateKMS rejects levels
            // other than 0 and 10, but InitDefaultKey does not check the level.
            m__store_algo = (i__security_level == 10) ? KMS_Service.algorithm.AES_256 : KMS_Service.algorithm.NONE;
            m__store = (i__security_level == 10) ? KMS_Service.algorithm.RSA2048 : KMS_Service.algorithm.NONE;
        }

        ///<summary>
        /// Write the securit level of the MEMS
        ///</summary>
        ///<param name="i__TagSecurity"> Security level key securisation (in register boot)</param>
        private void WriteKMSRegistre(Boolean i__TagSecurity)
        {
            RegistryKey mykey;
            RegistryKey mykeyResult;

            mykey = Registry.LocalMachine;
            // The second argument true opens the key writable, which SetValue needs; OpenSubKey
            // returns null when the subkey does not exist, and that case is handled next.
            mykeyResult = mykey.OpenSubKey("Software\\OBBEMEX\\MEMS\\SECURITY_TAG", true);

            // CreateSubKey builds the whole path and returns the key opened for writing, so the
            // SetValue below works in both branches.
            if (mykeyResult == null)
            {
                mykeyResult = mykey.CreateSubKey("Software\\OBBEMEX\\MEMS\\SECURITY_TAG");
            }
            // A Boolean is not one of the registry's native value kinds, so SetValue stores its
            // string form, "True" or "False", as a string value.
            mykeyResult.SetValue("SECURITY_TAGValue", i__TagSecurity);
            mykey.Close();

        }
        ///<summary>
        /// Generate all MEMS KMS key
        ///</summary>
        ///<param name="i__password"> Administrator password</param>
        public int GenerateKMS([In]byte[] i__password)
        {
            // Returned unchanged only when every step below succeeds; each failure replaces it
            // with the code for that step and returns at once.
            Int32 lret = CSTClass.KMSMANAGER_INIT_SUCCESS;

            // Both algorithms are set again from the level: 10 gives AES_256 and RSA2048, 0 gives
            // NONE and NONE, and any other level returns before anything is written to the store.
            if (m__security_level == 10)
            {
                m__store_algo = KMS_Service.algorithm.AES_256;
                m__store = KMS_Service.algorithm.RSA2048;
            }
            else if (m__security_level == 0)
            {
                m__store_algo = KMS_Service.algorithm.NONE;
                m__store = KMS_Service.algorithm.NONE;
            }
            else
            {
                lret = CSTClass.KMSMANAGER_INVALID_SECURITY_LEVEL;
                return lret;
            }

            // Metadata records follow one pattern: write TYPE as "NOT_SET", then DATA, then ZONE
            // as ZONE2, then Store with CSTClass.NULL and NONE as the key id and algorithm.
            if (m__KMSIntObject.Write(CSTClass.ID_SECURITY_LEVEL, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // BitConverter.GetBytes on an int yields 4 bytes in machine byte order; for example,
            // level 10 becomes 0A 00 00 00 on a little-endian host.
            if (m__KMSIntObject.Write(CSTClass.ID_SECURITY_LEVEL, KMS_Service.InfoType.DATA, BitConverter.GetBytes(this.m__security_level)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_SECURITY_LEVEL, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Store(CSTClass.ID_SECURITY_LEVEL, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            // Same four-step pattern for the version record, with the constant string as DATA.
            if (m__KMSIntObject.Write(CSTClass.ID_KMS_MANAGER_VERSION, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_KMS_MANAGER_VERSION, KMS_Service.InfoType.DATA, CSTClass.StrToByteArray(m__kms_manager_version)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_KMS_MANAGER_VERSION, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Store(CSTClass.ID_KMS_MANAGER_VERSION, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            // The raw password is written as the DATA of ID_MEMS_ADMIN_PASSWORD, and no Store call
            // for this id follows in this method; the id is next passed to Hash.
            if (m__KMSIntObject.Write(CSTClass.ID_MEMS_ADMIN_PASSWORD, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_MEMS_ADMIN_PASSWORD, KMS_Service.InfoType.DATA, i__password) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // ID_PPH_ADMIN_PRIM is typed as AES_KEY because its DATA later serves as the key id
            // for the AES_256 Store of ID_PRIV_ADMIN.
            if (m__KMSIntObject.Write(CSTClass.ID_PPH_ADMIN_PRIM, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // Hash is given SHA1, the password and ID_PPH_ADMIN_PRIM as the target id; the digest
            // is read back from that id's DATA just below.
            if (m__KMSIntObject.Hash(CSTClass.ID_MEMS_ADMIN_PASSWORD, KMS_Service.algorithm.SHA1, i__password, CSTClass.ID_PPH_ADMIN_PRIM) < 0)
            {
                lret = CSTClass.KMSMANAGER_HASH_ERROR;
                return lret;
            }
            // 20 bytes is the SHA-1 digest length; Read fills this buffer through the ref
            // parameter.
            byte[] lsub_key = new byte[20];
            if (m__KMSIntObject.Read(CSTClass.ID_PPH_ADMIN_PRIM, KMS_Service.InfoType.DATA, ref lsub_key) < 0)
            {
                lret = CSTClass.KMSMANAGER_HASH_ERROR;
                return lret;
            }
            // Stretches the 20-byte digest to 48 bytes. lkey32 takes bytes 0 to 19 and then
            // repeats bytes 0 to 11, lkey16 takes bytes 0 to 15, and lkey is lkey32 followed by
            // lkey16; with digest bytes d0 to d19, lkey is d0..d19, d0..d11, d0..d15.
            byte[] lkey = new byte[48];
            byte[] lkey32 = new byte[32];
            byte[] lkey16 = new byte[16];

            for (int i = 0; i < 16; i++)
            {
                lkey16[i] = lsub_key[i];
            }
            // For i from 20 to 31, the index i - 20 runs from 0 to 11, so lsub_key is never read
            // past index 19.
            for (int i = 0; i < 32; i++)
            {
                if (i < 20)
                {
                    lkey32[i] = lsub_key[i];
                }
                else
                {
                    lkey32[i] = lsub_key[i - 20];
                }
            }
            // lkey32 fills offsets 0 to 31 and lkey16 fills offsets 32 to 47, which covers all 48
            // bytes exactly.
            Buffer.BlockCopy(lkey32, 0, lkey, 0, 32);
            Buffer.BlockCopy(lkey16, 0, lkey, 32, 16);

            // Replaces the digest in ID_PPH_ADMIN_PRIM with the 48-byte value; this must happen
            // before ID_PRIV_ADMIN is stored with it below.
            if (m__KMSIntObject.Write(CSTClass.ID_PPH_ADMIN_PRIM, KMS_Service.InfoType.DATA, lkey) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // Only ID_PUB_ADMIN is passed to Generate, yet the next lines set the zone and call
            // Store for both ID_PRIV_ADMIN and ID_PUB_ADMIN.
            if (m__KMSIntObject.Generate(CSTClass.ID_PUB_ADMIN, KMS_Service.algorithm.RSA2048, 2048) < 0)
            {
                lret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PRIV_ADMIN, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PUB_ADMIN, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // The admin private record is always stored under ID_PPH_ADMIN_PRIM with AES_256, at
            // level 0 as well, while the public record is stored with NONE.
            if (m__KMSIntObject.Store(CSTClass.ID_PRIV_ADMIN, CSTClass.ID_PPH_ADMIN_PRIM, KMS_Service.algorithm.AES_256) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Store(CSTClass.ID_PUB_ADMIN, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            // Two 256-bit AES keys are generated here; they are stored under ID_PUB_ADMIN and then
            // used as the key ids for storing the private read and write records.
            if (m__KMSIntObject.Generate(CSTClass.ID_PPH_READ, KMS_Service.algorithm.AES_256, 256) < 0)
            {
                lret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Generate(CSTClass.ID_PPH_WRITE, KMS_Service.algorithm.AES_256, 256) < 0)
            {
                lret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PPH_READ, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PPH_WRITE, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // At level 10, m__store is RSA2048, the same algorithm used to generate ID_PUB_ADMIN;
            // at level 0 it is NONE.
            if (m__KMSIntObject.Store(CSTClass.ID_PPH_READ, CSTClass.ID_PUB_ADMIN, m__store) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Store(CSTClass.ID_PPH_WRITE, CSTClass.ID_PUB_ADMIN, m__store) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            // As with the admin pair, only the PUB ids are passed to Generate, and zones are then
            // set for the PRIV ids as well.
            if (m__KMSIntObject.Generate(CSTClass.ID_PUB_READ, KMS_Service.algorithm.RSA2048, 2048) < 0)
            {
                lret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Generate(CSTClass.ID_PUB_WRITE, KMS_Service.algorithm.RSA2048, 2048) < 0)
            {
                lret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PUB_READ, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PUB_WRITE, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PRIV_READ, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(CSTClass.ID_PRIV_WRITE, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // The public read and write records are stored with CSTClass.NULL and NONE, matching
            // how InitDefaultKey loads them.
            if (m__KMSIntObject.Store(CSTClass.ID_PUB_READ, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Store(CSTClass.ID_PUB_WRITE, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            // ID_PRIV_READ and ID_PRIV_WRITE are stored under the PPH keys made above, so those
            // must be generated first; InitDefaultKey loads them back with the same key ids and
            // m__store_algo.
            if (m__KMSIntObject.Store(CSTClass.ID_PRIV_READ, CSTClass.ID_PPH_READ, m__store_algo) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Store(CSTClass.ID_PRIV_WRITE, CSTClass.ID_PPH_WRITE, m__store_algo) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            // ZONE1 is signed with ID_PRIV_WRITE only after every ZONE2 record is stored;
            // InitDefaultKey checks this signature with ID_PUB_WRITE and m__store.
            if (m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                lret = CSTClass.KMSMANAGER_SIGN_FAILED;
                return lret;
            }
            // A failure here is reported as KMSMANAGER_MEMORY_ERROR, even though every record is
            // already stored and ZONE1 is already signed.
            if (m__KMSIntObject.Clear() < 0)
            {
                lret = CSTClass.KMSMANAGER_MEMORY_ERROR;
                return lret;
            }
            return lret;
        }
        /// <summary>
        /// Init all MEMS default key
        ///</summary>
        ///<param name="i__password"> Administrator password</param>
        public int InitDefaultKey([In] byte[] i__password)
        {
            // Holds the result of the latest WriteKey call; on success the method returns the 0
            // left by the last one.
            int lret = 0;
            // A separate KMSMAdmin instance handles authentication; it is cleared on the load,
            // check, sign and lock failure paths and before the final return.
            KMS_Manager.KMSMAdmin lKMSMAdmin = new KMSMAdmin();

            // KMSMAdminInit is given 0 here, whatever m__security_level holds.
            lKMSMAdmin.KMSMAdminInit(0);
            if (lKMSMAdmin.AuthenticateAdmin(i__password) < 0)
            {
                lret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return lret;
            }
            // The read and write pairs are loaded with the key ids and algorithms that GenerateKMS
            // used to store them; m__store_algo comes from InitKMS, so it matches only when
            // InitKMS received the same level as at generation.
            if (m__KMSIntObject.Load(CSTClass.ID_PUB_WRITE, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                lKMSMAdmin.Clear();
                return lret;
            }
            if (m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, CSTClass.ID_PPH_WRITE, m__store_algo) < 0)
            {
                lret = CSTClass.KMSMANAGER_LOAD_ERROR;
                lKMSMAdmin.Clear();
                return lret;
            }
            if (m__KMSIntObject.Load(CSTClass.ID_PUB_READ, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_LOAD_ERROR;
                lKMSMAdmin.Clear();
                return lret;
            }
            if (m__KMSIntObject.Load(CSTClass.ID_PRIV_READ, CSTClass.ID_PPH_READ, m__store_algo) < 0)
            {
                lret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                lKMSMAdmin.Clear();
                return lret;
            }
            // Verifies the ZONE1 signature made with ID_PRIV_WRITE at the end of GenerateKMS; no
            // key is written unless this check passes.
            if (m__KMSIntObject.CheckZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PUB_WRITE) < 0)
            {
                lret = CSTClass.KMSMANAGER_CHECK_DATA_FAILED;
                lKMSMAdmin.Clear();
                return lret;
            }
            // new byte[] is already zero-filled in .NET, and the loop sets each byte to 0 again;
            // this one buffer goes to every DES3 key id, and the single-byte 0 goes to every
            // _VERSION id.
            byte[] lKeyFixedValue = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                lKeyFixedValue[i] = 0;
            }
            byte[] lKeyFixedVersion = new byte[1];
            lKeyFixedVersion[0] = 0;

            // DES3 keys are written in sets of current, OLD and DEFAULT for APPLI, CARD and FILE,
            // each followed by its _VERSION id; every WriteKey stores into ZONE3, and the first
            // failure returns its code.
            lret = WriteKey(CSTClass.ID_DESF_DES3_APPLI, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_APPLI_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_APPLI_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_APPLI_OLD_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_APPLI_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_APPLI_DEFAULT_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_CARD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_CARD_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_CARD_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_CARD_OLD_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_CARD_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_CARD_DEFAULT_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_FILE, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_FILE_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_FILE_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_FILE_OLD_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_FILE_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_DESF_DES3_FILE_DEFAULT_VERSION, lKeyFixedVersion);
            if (lret < 0)
            {
                return lret;
            }
            // Assigning a new 240-byte buffer with every byte set to 255 leaves the earlier
            // 16-byte buffer unchanged; this buffer is shared by the six MIFARE ids.
            lKeyFixedValue = new byte[240];
            for (int i = 0; i < 240; i++)
            {
                lKeyFixedValue[i] = 255;
            }
            lret = WriteKey(CSTClass.ID_MIFARE_A, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MIFARE_A_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MIFARE_B, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MIFARE_B_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MIFARE_B_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MIFARE_A_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            // An 8-byte buffer is used for the iClass keys: KEY1 and KEY2 for pages 0 to 7, in
            // current, OLD and DEFAULT sets, which makes 48 WriteKey calls.
            lKeyFixedValue = new byte[8];
            lKeyFixedValue[0] = 0x00;
            lKeyFixedValue[1] = 0x00;
            lKeyFixedValue[2] = 0x00;
            lKeyFixedValue[3] = 0x00;
            lKeyFixedValue[4] = 0x00;
            lKeyFixedValue[5] = 0x00;
            lKeyFixedValue[6] = 0x00;
            lKeyFixedValue[7] = 0x00;
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_0_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_0_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_1_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_1_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_2_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_2_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_3_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_3_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_4_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_4_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_5_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_5_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_6_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_6_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_7_KEY1, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_7_KEY2, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_0_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_0_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_1_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_1_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_2_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_2_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_3_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_3_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_4_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_4_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_5_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_5_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_6_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_6_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_7_KEY1_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_7_KEY2_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_0_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_0_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_1_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_1_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_2_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_2_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_3_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_3_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_4_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_4_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_5_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_5_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_6_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_6_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_7_KEY1_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_ICLASS_PAGE_7_KEY2_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            // A 6-byte buffer is shared by the MORPHOCITIZ32 and PAYSAGE ids, three of each.
            lKeyFixedValue = new byte[6];

            lKeyFixedValue[0] = 0x00;
            lKeyFixedValue[1] = 0x00;
            lKeyFixedValue[2] = 0x00;
            lKeyFixedValue[3] = 0x00;
            lKeyFixedValue[4] = 0x00;
            lKeyFixedValue[5] = 0x00;
            lret = WriteKey(CSTClass.ID_MORPHOCITIZ32_KEY, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MORPHOCITIZ32_KEY_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_MORPHOCITIZ32_KEY_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_PAYSAGE_KEY, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_PAYSAGE_KEY_OLD, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            lret = WriteKey(CSTClass.ID_PAYSAGE_KEY_DEFAULT, lKeyFixedValue);
            if (lret < 0)
            {
                return lret;
            }
            // ZONE3 is signed with ID_PRIV_WRITE only after all of its records are written; a
            // failure here is reported as KMSMANAGER_CHECK_ZONE_FAILED.
            if (m__KMSIntObject.SignZone(CSTClass.ZONE3, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                lret = CSTClass.KMSMANAGER_CHECK_ZONE_FAILED;
                lKMSMAdmin.Clear();
                return lret;
            }
            // Locks ZONE3 with ID_PRIV_READ after signing it; note that the key id comes before
            // the algorithm here, which is the reverse of SignZone.
            if (m__KMSIntObject.Lock(CSTClass.ZONE3, CSTClass.ID_PRIV_READ, this.m__store) < 0)
            {
                lret = CSTClass.KMSMANAGER_CHECK_ZONE_FAILED;
                lKMSMAdmin.Clear();
                return lret;
            }
            // ZONE1 is signed again as the last store step, after the ZONE3 sign and lock.
            if (m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                lret = CSTClass.KMSMANAGER_SIGN_FAILED;
                lKMSMAdmin.Clear();
                return lret;
            }
            // Reached only when every step has succeeded, so lret is 0 at this point.
            lKMSMAdmin.Clear();
            return lret;
        }

        /// <summary>
        /// Init MEMS key
        ///</summary>
        ///<param name="i__KeyId"> Key id</param>
        ///<param name="i__KeyValue"> Key value</param>
        private int WriteKey(UInt32 i__KeyId, byte[] i__KeyValue)
        {
            // Returns 0 when all four calls succeed, otherwise the code for the first failing
            // call; callers check for a negative value and stop.
            int lret = 0;
            // TYPE is always set to "NOT_SET" for keys written this way, as it is for the metadata
            // records in GenerateKMS.
            if (m__KMSIntObject.Write(i__KeyId, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            if (m__KMSIntObject.Write(i__KeyId, KMS_Service.InfoType.DATA, i__KeyValue) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // ZONE3 puts the key in the zone that InitDefaultKey signs and locks after all of its
            // WriteKey calls.
            if (m__KMSIntObject.Write(i__KeyId, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE3)) < 0)
            {
                lret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return lret;
            }
            // Stored with CSTClass.NULL and NONE, so this method passes no protecting key id to
            // Store.
            if (m__KMSIntObject.Store(i__KeyId, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                lret = CSTClass.KMSMANAGER_STORE_ERROR;
                return lret;
            }
            return lret;
        }
    }
}
