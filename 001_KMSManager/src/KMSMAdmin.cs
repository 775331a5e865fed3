using System;
using System.Text;
using System.Runtime.InteropServices;
using KMS_Service;

namespace KMS_Manager
{
    /// <summary>
    /// COM clients locate this class by the fixed GUID, so changing it breaks existing
    /// registrations. Every public method works through the dongle object created in KMSMAdminInit,
    /// so KMSMAdminInit must run first or any call throws a NullReferenceException. Apart from
    /// KMSMAdminInit and Clear, each method returns a CSTClass status code.
    /// </summary>
    [ComVisibleAttribute(true), GuidAttribute("1F74EEEB-E46F-437d-A50D-512951056D54")]

    /**
      * Class implementing the functions performed by an administrator.
      *
      * EN: This class will allow the administrator to authenticate, add or
      * delete administrators and users, read or modify data, as well as 
      * perform other functions.
      */
    public class KMSMAdmin : IKMSMAdmin
    {

        #region Attributes

        /**
          * Instance of the class performing operations with the KMSmemory dongle.
          */
        private KMS_Service.KMSdll m__KMSIntObject;

        /**
          * ID from administrator's password.
          */
        private UInt32 m__admin_password_id;

        /**
          * ID from administrator's primary parent key.
          */
        private UInt32 m__pph_admin_id;

        /**
          * ID from administrator's public key.
          */
        private UInt32 m__pub_admin_id;

        /**
          * ID from administrator's private key.
          */
        private UInt32 m__priv_admin_id;

        /**
          * ID from primary parent key that writes the data.
          */
        private UInt32 m__pph_write_id;

        /**
          * ID from primary parent key that reads the data.
          */
        private UInt32 m__pph_read_id;

        /**
          * Zone 2 private key ID.
          */
        private UInt32 m__priv_read_admin;

        /**
          * Zone 2 public key ID.
          */
        private UInt32 m__pub_read_admin;

        /**
          * ID from the first administrator in the key tree.
          */
        private UInt16 m__admin_index;

        /**
          * Security level selected.
          */
        private UInt32 m__security_level;

        /**
          * Key computing algorithm (AES).
          */
        private KMS_Service.algorithm m__store_algo;

        /**
          * Key data encryption algorithm (RSA).
          */
        private KMS_Service.algorithm m__lock_algo;

        /**
          * Algorithm used when cyphering keys or data (RSA).
          */
        private KMS_Service.algorithm m__store;

        /**
          * State of administrator's authentification (False: not authenticated; True: authenticated).
          */
        private bool m__authenticate;

        /**
          * Class instance that manages data ciphering.
          */
        private DataAdminAccess m__DataAdminAccess;

  #endregion

        #region Methods

        #region Public

        /**
          * Initialize an administrator.
          */
        public void KMSMAdminInit([In] Int32 i__admin_index)
        {
            // Only byData[0] is used below, so the security level is a single byte.
            Byte[] byData = new Byte[4];

            // All key IDs of this administrator come from one index. Password, primary parent and
            // read/write parent IDs step by 1 per index, while public and private key IDs step by
            // 2. For index 3 that gives ID_MEMS_ADMIN_PASSWORD + 3, ID_PPH_WRITE + 3, ID_PUB_ADMIN
            // + 6 and ID_PRIV_ADMIN + 6.
            this.m__admin_index           = (ushort)i__admin_index;
            this.m__admin_password_id     =  CSTClass.ID_MEMS_ADMIN_PASSWORD + (uint)i__admin_index;
            this.m__pph_admin_id          =  CSTClass.ID_PPH_ADMIN_PRIM + (uint)i__admin_index;
            this.m__pub_admin_id          =  CSTClass.ID_PUB_ADMIN + (uint)(2 * i__admin_index);
            this.m__priv_admin_id         =  CSTClass.ID_PRIV_ADMIN + (uint)(2 * i__admin_index);
            this.m__pph_write_id          =  CSTClass.ID_PPH_WRITE + (uint)i__admin_index;
            this.m__pph_read_id           =  CSTClass.ID_PPH_READ + (uint)i__admin_index;
            this.m__pub_read_admin        =  CSTClass.ID_PUB_READ + (uint)(2 * i__admin_index);
            this.m__priv_read_admin       =  CSTClass.ID_PRIV_READ + (uint)(2 * i__admin_index);
            // A new dongle object is created on every call, so calling KMSMAdminInit again drops
            // the one that held any loaded keys.
            this.m__KMSIntObject          =  new KMS_Service.KMSdll();
            this.m__DataAdminAccess       =  new DataAdminAccess();

            // Load the clear key that contains the security level.
            this.m__KMSIntObject.Load(CSTClass.ID_SECURITY_LEVEL, CSTClass.NULL, KMS_Service.algorithm.NONE);
            // Read this key to know the security level.
            this.m__KMSIntObject.Read(CSTClass.ID_SECURITY_LEVEL, KMS_Service.InfoType.DATA, ref byData);
            // Only levels 0 and 10 set the algorithm fields; any other value leaves all three at
            // their enum default.
            m__security_level = Convert.ToUInt32(byData[0]);

            // If the security level corresponds to 0.
            if (m__security_level == 0)
            {
                // At level 0 keys and zones are loaded, stored and signed with no ciphering.
                this.m__store_algo = KMS_Service.algorithm.NONE;
                this.m__store      = KMS_Service.algorithm.NONE;
                this.m__lock_algo  = KMS_Service.algorithm.NONE;
            }

            // If the security level corresponds to 10.
            else if (m__security_level == 10)
            {
                // At level 10 the symmetric algorithm protects keys under primary parent keys, and
                // RSA2048 wraps keys and signs zones.
                this.m__store_algo = KMS_Service.algorithm.AES_256;

                this.m__lock_algo = KMS_Service.algorithm.RSA2048;
                this.m__store     = KMS_Service.algorithm.RSA2048;
            }
        }

        /**
          * Authenticate an administrator before using any other functions.
          */
        public Int32 AuthenticateAdmin([In] Byte[] i__password)
        {
            // Turns the PIN into a 48-byte AES key on the dongle and uses it to open the
            // administrator's private key. A wrong PIN therefore shows up as
            // KMSMANAGER_AUTHENTICATION_FAILED at the first Load, not as a separate comparison.
            Int32 iRetVal         = CSTClass.KMSMANAGER_AUTHENTICATION_SUCCESS; // successfull authentication.

            // The flag is cleared before any step, so a failed attempt also ends an earlier
            // successful session.
            this.m__authenticate  = false;

            // Save string "NOT_SET" in the key that contains the PIN.
            if (this.m__KMSIntObject.Write(this.m__admin_password_id, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // Save the PIN in the key.
            if (this.m__KMSIntObject.Write(m__admin_password_id, KMS_Service.InfoType.DATA, i__password) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing the password, the memory is insufficient.
                return iRetVal;
            }

            // Save string "AES_KEY" in the key that might contain the console's AES 256-bit key.
            if (this.m__KMSIntObject.Write(this.m__pph_admin_id, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // Hash the PIN.
            if (this.m__KMSIntObject.Hash(this.m__admin_password_id, KMS_Service.algorithm.SHA1, i__password, this.m__pph_admin_id) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_CIPHER_ERROR; // error During the cyphering operations, the memory was not sufficient.
                return iRetVal;
            }

            // Unload the password key from memory.
            if (this.m__KMSIntObject.Unload(this.m__admin_password_id) < 0)
            {
                // The key holding the clear PIN is unloaded once its hash exists; the later steps
                // use only the derived key.
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // 20 bytes is the SHA-1 digest size, and the loops below index up to 19, so the hash
            // read back must be at least that long.
            Byte[] byHashedPasswd     = new Byte[20];

            // Read the hashed password.
            if (this.m__KMSIntObject.Read(this.m__pph_admin_id, KMS_Service.InfoType.DATA, ref byHashedPasswd) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_HASH_ERROR; // error The hash algorithm was selected. (if the ALGO_NULL was selected)
                return iRetVal;
            }

            // Compose 48-byte console's AES key.
            Byte[] byAeskey   = new Byte[48];
            // The key is built only from hash bytes. Result positions 0 to 19 are hash bytes 0 to
            // 19, positions 20 to 31 repeat hash bytes 0 to 11, and positions 32 to 47 repeat hash
            // bytes 0 to 15. Any change here must be copied into ModifyPasswordAdmin, AddNewAdmin
            // and AddNewUser, or keys stored by one method cannot be loaded by another.
            Byte[] byConsKey  = new Byte[32];
            Byte[] byZone     = new Byte[16];
            int    cl;

            // Loop for copying the first 16 bytes of the hash to 16-byte array.
            for (cl = 0; cl < 16; cl++)
            {
                byZone[cl] = byHashedPasswd[cl];
            }

            // Loop for composing the console's AES key.
            for (cl = 0; cl < 32; cl++)
            {
                // If the index is inferior to 20-byte length.
                if (cl < 20)
                {
                    byConsKey[cl] = byHashedPasswd[cl]; 
                }
                // Otherwise.
                else
                {
                    // For cl from 20 to 31 this wraps back to hash bytes 0 to 11.
                    byConsKey[cl] = byHashedPasswd[cl - 20]; 
                }
            }

            // Copy 32-byte array to 48-byte destination array starting at index 0.
            System.Buffer.BlockCopy(byConsKey, 0, byAeskey, 0, 32);
            
            // Copy 16-byte array to 48-byte destination array starting at index 32.
            System.Buffer.BlockCopy(byZone, 0, byAeskey, 32, 16);

            // Write on corresponding key 48-byte console's AES key.
            if (this.m__KMSIntObject.Write(this.m__pph_admin_id, KMS_Service.InfoType.DATA, byAeskey) < 0)
            {
                // This replaces the hash stored at the same ID with the derived key, and it must
                // happen before the Load below uses that ID as the parent.
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Decipher the private key for administrator.
            if (this.m__KMSIntObject.Load(this.m__priv_admin_id, this.m__pph_admin_id, KMS_Service.algorithm.AES_256) < 0)
            {
                // A different PIN gives a different derived key, so the private key cannot be
                // deciphered and the call fails here.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // error When loading the key, the algorithm for the key and data cyphering was not the same.
                return iRetVal;
            }

            // Decipher the primary parent key for administrator that writes the data.
            if (this.m__KMSIntObject.Load(this.m__pph_write_id, this.m__priv_admin_id, this.m__store) < 0)
            {
                // Both parent keys are opened with the private key loaded just above. At level 0
                // m__store is NONE.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // error When loading the key, the algorithm for the key and data cyphering was not the same.
                return iRetVal;
            }

            // Decipher the primary parent key for administrator that reads the data.
            if (this.m__KMSIntObject.Load(this.m__pph_read_id, this.m__priv_admin_id, this.m__store) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // error When loading the key, the algorithm for the key and data cyphering was not the same
                return iRetVal;
            }
            
            // Check if the decipher operations were succesful,
            Byte[] byPrimKey = new Byte[48];
            // verify if the primary parent key that reads the data is deciphered.
            if (this.m__KMSIntObject.Read(this.m__pph_read_id, KMS_Service.InfoType.DATA, ref byPrimKey) < 0)
            {
                // These reads only confirm that each parent key is deciphered; byPrimKey is
                // overwritten and then discarded.
                iRetVal = CSTClass.KMSMANAGER_MOVE_ERROR; // error While moving a key to another key, the target key was not deciphered.
                return iRetVal;
            }

            // verify if the primary parent that writes the data is deciphered.
            if (this.m__KMSIntObject.Read(this.m__pph_write_id, KMS_Service.InfoType.DATA, ref byPrimKey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MOVE_ERROR; // error While moving a key to another key, the target key was not deciphered.
                return iRetVal;
            }

            // Update authentication variable within the class.
            this.m__authenticate  = true;           

            // The flag is set only after every step has passed, so a success code always comes
            // with m__authenticate true.
            return iRetVal;
        }

        /**
          * Modify administrator's current password.
          */
        public Int32 ModifyPasswordAdmin([In] Byte[] i__new_password)
        {
            // Requires a prior AuthenticateAdmin, because the private key it re-stores must
            // already be loaded in deciphered form. The new PIN goes through the same derivation
            // as in AuthenticateAdmin.
            Int32 iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_SUCCESS; // sucessfull authentication.

            // If the administrator is not authenticated, it is not alowed to modify his password.
            if (!this.m__authenticate)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authentication failed.
                return iRetVal;
            }

            // Save string "NOT_SET" in the key that contains the new PIN.
            if (this.m__KMSIntObject.Write(this.m__admin_password_id, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // Save the new PIN.
            if (this.m__KMSIntObject.Write(this.m__admin_password_id, KMS_Service.InfoType.DATA, i__new_password) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error While writing the password, the memory is insufficient.
                return iRetVal;
            }

            // Save string "AES_KEY" in the key that might contain the console's AES 256-bit key.
            if (this.m__KMSIntObject.Write(this.m__pph_admin_id, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // Hash the new PIN.
            if (this.m__KMSIntObject.Hash(this.m__admin_password_id, KMS_Service.algorithm.SHA1, i__new_password, this.m__pph_admin_id) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_CIPHER_ERROR; // error During the cyphering operations, the memory was not sufficient.
                return iRetVal;
            }

            // 20 bytes is the SHA-1 digest size, as in AuthenticateAdmin.
            Byte[] byHashedPasswd     = new Byte[20];

            // Read the hashed password.
            if (this.m__KMSIntObject.Read(this.m__pph_admin_id, KMS_Service.InfoType.DATA, ref byHashedPasswd) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_HASH_ERROR; // error The hash algorithm was selected. (if the ALGO_NULL was selected)
                return iRetVal;
            }

            // Compose 48-byte console's AES key.
            Byte[] byAeskey   = new Byte[48];
            // Same 48-byte layout as AuthenticateAdmin: hash bytes 0 to 19, then 0 to 11, then 0
            // to 15. Any difference would stop the next AuthenticateAdmin from loading the key
            // stored below.
            Byte[] byConsKey  = new Byte[32];
            Byte[] byZone     = new Byte[16];
            int    cl;

            // Loop for copying the first 16 bytes of the hash to 16-byte array.
            for (cl = 0; cl < 16; cl ++)
            {
                byZone[cl] = byHashedPasswd[cl];
            }

            // Loop for composing the console's AES key.
            for (cl = 0; cl < 32; cl++)
            {
                // if the index is inferior to 20-byte length.
                if (cl < 20)
                {
                    byConsKey[cl] = byHashedPasswd[cl];
                }
                // otherwise.
                else
                {
                    byConsKey[cl] = byHashedPasswd[cl - 20];
                }
            }

            // Copy 32-byte array to 48-byte destination array starting at index 0.
            System.Buffer.BlockCopy(byConsKey, 0, byAeskey, 0, 32);

            // Copy 16-byte array to 48-byte destination array starting at index 32.
            System.Buffer.BlockCopy(byZone, 0, byAeskey, 32, 16);

            // Write on corresponding key 48-byte console's AES key.
            if (this.m__KMSIntObject.Write(this.m__pph_admin_id, KMS_Service.InfoType.DATA, byAeskey) < 0)
            {
                // From here the dongle holds the key derived from the new PIN at m__pph_admin_id.
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Cipher the private key for administrator.
            if (this.m__KMSIntObject.Store(this.m__priv_admin_id, this.m__pph_admin_id, KMS_Service.algorithm.AES_256) < 0)
            {
                // Re-enciphers the loaded private key under the new derived key, so after this
                // step only the new PIN opens it.
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // Load administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, this.m__pph_write_id, this.m__store_algo) < 0)
            {
                // Zone 1 is re-signed after the change with the zone 1 private key, opened through
                // this administrator's write parent key.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // error When loading the key, the algorithm for the key and data cyphering was not the same.
                return iRetVal;
            }

            // Sign zone 1 with administrator's private key for zone 1.
            if (this.m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_SIGN_FAILED; // error The algorithm for cyphering the keys was not correct.
                return iRetVal;
            }
               
            return iRetVal;
        }

        /**
          * Add a new user.
          */
        public Int32 AddNewUser([In] Byte[] i__password_new, [In] Int32 i__index_user)
        {
            // A failure at any step returns at once. Steps already done stay on the dongle, and
            // zone 1 is not re-signed.
            Int32  iRetVal             = CSTClass.KMSMANAGER_ADDUSER_SUCCESS; // successfull operation.
            // These IDs are computed before the index check but used only after it.
            uint   uiPphUser           = CSTClass.ID_PPH_USER_PRIM + (uint)i__index_user; 
            uint   uiPrivKey           = CSTClass.ID_PRIV_USER + (uint)(2 * i__index_user);
            uint   uiPubKey            = CSTClass.ID_PUB_USER + (uint)(2 * i__index_user);
            uint   uiMemPasswd         = CSTClass.ID_MEMS_USER_PASSWORD + (uint)i__index_user;
            // User read keys count down from ID_PPH_READ, while administrator read keys count up
            // from it. Index 5 gives ID_PPH_READ - 5 here and ID_PPH_READ + 5 for an
            // administrator. DeleteUser must use the same formula.
            uint   uiReadPrimKeyUser   = CSTClass.ID_PPH_READ - (uint)i__index_user;

            // If the new user index is out of bounds.
            if ((i__index_user == 0) || (i__index_user > 100)) // Because identifiers for administratos are between 101 to 200.
            {
                // Rejects index 0 and anything above 100.
                iRetVal = CSTClass.KMSMANAGER_INVALID_INDEX; // This is not allowed to overpast some ID index within dongle memory.
                return iRetVal;
            }

            // If the administrator is not authenticated, it is not alowed to add a new user.
            if (!this.m__authenticate)
            {
                // The administrator's read parent key copied below is only deciphered after
                // AuthenticateAdmin.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authentication failed.
                return iRetVal;
            }

            // Save string "NOT_SET" in the key that contains the user's PIN.
            if (this.m__KMSIntObject.Write(uiMemPasswd, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error User's key initialisation failed.
                return iRetVal;
            }

            // Save the user's PIN.
            if (this.m__KMSIntObject.Write(uiMemPasswd, KMS_Service.InfoType.DATA, i__password_new) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error No sufficient memory while writing the user's PIN.
                return iRetVal;
            }

            // Save string "AES_KEY" in the key that might contain the console's AES 256-bit key.
            if (this.m__KMSIntObject.Write(uiPphUser, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MEMORY_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // Hash the user's PIN.
            if (this.m__KMSIntObject.Hash(uiMemPasswd, KMS_Service.algorithm.SHA1, i__password_new, uiPphUser) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_HASH_ERROR; // error A hash algorithm was not selected or memory is insufficient.
                return iRetVal;
            }

            // 20 bytes is the SHA-1 digest size, as in AuthenticateAdmin.
            Byte[] byHashedPasswd     = new Byte[20];

            // Read the hashed password.
            if (this.m__KMSIntObject.Read(uiPphUser, KMS_Service.InfoType.DATA, ref byHashedPasswd) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_HASH_ERROR; // error during reading the hashed password.
                return iRetVal;
            }

            // Compose 48-byte console's AES key.
            Byte[] byAeskey   = new Byte[48];
            // Same 48-byte layout as AuthenticateAdmin: hash bytes 0 to 19, then 0 to 11, then 0
            // to 15.
            Byte[] byConsKey  = new Byte[32];
            Byte[] byZone     = new Byte[16];
            int    cl;

            // Loop for copying the first 16 bytes of the hash to 16-byte array.
            for (cl = 0; cl < 16; cl++)
            {
                byZone[cl] = byHashedPasswd[cl];
            }

            // Loop for composing the console's AES key.
            for (cl = 0; cl < 32; cl++)
            {
                // If the index is inferior to 20-byte length.
                if (cl < 20)
                {
                    byConsKey[cl] = byHashedPasswd[cl];
                }
                // Otherwise.
                else
                {
                    byConsKey[cl] = byHashedPasswd[cl - 20];
                }
            }

            // Copy 32-byte array to 48-byte destination array starting at index 0.
            System.Buffer.BlockCopy(byConsKey, 0, byAeskey, 0, 32);

            // Copy 16-byte array to 48-byte destination array starting at index 32.
            System.Buffer.BlockCopy(byZone, 0, byAeskey, 32, 16);

            // Write on corresponding key 48-byte console's AES key.
            if (this.m__KMSIntObject.Write(uiPphUser, KMS_Service.InfoType.DATA, byAeskey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Generate the 2048-bit RSA keys.
            if (this.m__KMSIntObject.Generate(uiPubKey, KMS_Service.algorithm.RSA2048, 2048) < 0)
            {
                // The user's key pair is always RSA2048, whatever the security level, even though
                // m__store may be NONE.
                iRetVal = CSTClass.KMSMANAGER_CIPHER_ERROR; // error During the cyphering operations, the memory was not sufficient.
                return iRetVal;
            }

            // Indicate that the private key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiPrivKey, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                // The private key at uiPrivKey is not generated separately in this method; it is
                // tagged with zone 2 before being stored.
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Cipher the private key of RSA where the authentication process is twice.
            if (this.m__KMSIntObject.Store(uiPrivKey, uiPphUser, KMS_Service.algorithm.AES_256) < 0)
            {
                // The private key is enciphered under the key derived from the user's PIN, so only
                // that PIN opens it.
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // Indicate that the public key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiPubKey, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Export the public key.
            if (this.m__KMSIntObject.Store(uiPubKey, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                // The public key is stored without a parent key or algorithm, which leaves it
                // unciphered.
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // 48 bytes matches the size of the derived AES keys and of the parent keys read during
            // authentication.
            Byte[] byPrimKeyRead   = new Byte[48];

            // Read the primary parent key that reads data from administrator.
            if (this.m__KMSIntObject.Read(this.m__pph_read_id, KMS_Service.InfoType.DATA, ref byPrimKeyRead) < 0)
            {
                // This is the key the administrator deciphered in AuthenticateAdmin; the user gets
                // a copy of it.
                iRetVal = CSTClass.KMSMANAGER_MOVE_ERROR; // error While moving a key to another key, the source key was not deciphered.
                return iRetVal;
            }

            // Write on user's primary parent key for read, corresponding data.
            if (this.m__KMSIntObject.Write(uiReadPrimKeyUser, KMS_Service.InfoType.DATA, byPrimKeyRead) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Indicate that the primary parent key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiReadPrimKeyUser, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Store the primary paren key for user that reads the data.
            if (this.m__KMSIntObject.Store(uiReadPrimKeyUser, uiPubKey, this.m__store) < 0)
            {
                // The user's copy is enciphered under the user's new public key with m__store. The
                // user receives only the read parent key, never the write one.
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // Load administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, this.m__pph_write_id, this.m__store_algo) < 0)
            {
                // Zone 1 is re-signed last so that the signature covers every key changed above.
                iRetVal = CSTClass.KMSMANAGER_LOAD_ERROR; // error The key loaded at the beginning is a pair key (zone 1 and zone 2).
                return iRetVal;
            }

            // Sign the first zone and:
            // Update, within dongle memory, updated public key.
            if (this.m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_SIGN_FAILED; // error The algorithm for cyphering the keys was not correct.
                return iRetVal;
            }

            return iRetVal;
        }

        /**
          * Add a new administrator.
          */
        public Int32 AddNewAdmin([In] Byte[] i__password_new, [In] Int32 i__index_admin)
        {
            // Works like AddNewUser, but IDs count up from the administrator bases, and both the
            // read and the write parent keys are copied to the new administrator. Any failure
            // returns at once, without undoing earlier steps or re-signing zone 1.
            Int32 iRetVal = CSTClass.KMSMANAGER_ADDADMIN_SUCCESS; // sucessfull operation.
            uint uiPphAdmin          = CSTClass.ID_PPH_ADMIN_PRIM + (uint)i__index_admin;
            uint uiPrivKey           = CSTClass.ID_PRIV_ADMIN + (uint)(2 * i__index_admin);
            uint uiPubKey            = CSTClass.ID_PUB_ADMIN + (uint)(2 * i__index_admin);
            uint uiMemPasswdAdmin    = CSTClass.ID_MEMS_ADMIN_PASSWORD + (uint)i__index_admin;
            // Index 4 gives ID_PPH_READ + 4 and ID_PPH_WRITE + 4, the same IDs KMSMAdminInit
            // derives when that administrator logs in.
            uint uiReadPrimKeyAdmin  = CSTClass.ID_PPH_READ + (uint)i__index_admin;
            uint uiWritePrimKeyAdmin = CSTClass.ID_PPH_WRITE + (uint)i__index_admin;

            // If the new user index is out of bounds.
            if ((i__index_admin == 0) || (i__index_admin > 100)) // Because identifiers for administratos are between 101 to 200.
            {
                // Rejects index 0 and anything above 100.
                iRetVal = CSTClass.KMSMANAGER_INVALID_INDEX; // This is not allowed to overpast some ID index within dongle memory.
                return iRetVal;
            }

            // If the administrator is not authenticated, it is not alowed to add a new administrator.
            if (!this.m__authenticate)
            {
                // Both parent keys copied below are only deciphered after AuthenticateAdmin.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authentication failed.
                return iRetVal;
            }

            // Save string "NOT_SET" in the key that contains the new administrator's PIN.
            if (this.m__KMSIntObject.Write(uiMemPasswdAdmin, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error New administrator's key initialisation failed.
                return iRetVal;
            }

            // Save the new administrator's PIN.
            if (this.m__KMSIntObject.Write(uiMemPasswdAdmin, KMS_Service.InfoType.DATA, i__password_new) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error No sufficient memory while writing the new administrator's PIN.
                return iRetVal;
            }

            // Save string "AES_KEY" in the key that might contain the console's AES 256-bit key.
            if (this.m__KMSIntObject.Write(uiPphAdmin, KMS_Service.InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error The initialisation of the key was not possible.
                return iRetVal;
            }

            // Hash the new administrator's PIN.
            if (this.m__KMSIntObject.Hash(uiMemPasswdAdmin, KMS_Service.algorithm.SHA1, i__password_new, uiPphAdmin) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_HASH_ERROR; // error A hash algorithm was not selected or memory is insufficient.
                return iRetVal;
            }

            // 20 bytes is the SHA-1 digest size, as in AuthenticateAdmin.
            Byte[] byHashedPasswd = new Byte[20];

            // Read the hashed password.
            if (this.m__KMSIntObject.Read(uiPphAdmin, KMS_Service.InfoType.DATA, ref byHashedPasswd) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_HASH_ERROR; // error during reading the hashed password.
                return iRetVal;
            }

            // Compose 48-byte console's AES key.
            Byte[] byAeskey   = new Byte[48];
            // Same 48-byte layout as AuthenticateAdmin. The new administrator's AuthenticateAdmin
            // must rebuild exactly this key to load the private key stored below.
            Byte[] byConsKey  = new Byte[32];
            Byte[] byZone     = new Byte[16];
            Int32  cl;

            // Loop for copying the first 16 bytes of the hash to 16-byte array.
            for (cl = 0; cl < 16; cl++)
            {
                byZone[cl] = byHashedPasswd[cl];
            }

            // Loop for composing the console's AES key.
            for (cl = 0; cl < 32; cl++)
            {
                // If the index is inferior to 20-byte length.
                if (cl < 20)
                {
                    byConsKey[cl] = byHashedPasswd[cl];
                }
                // Otherwise.
                else
                {
                    byConsKey[cl] = byHashedPasswd[cl - 20];
                }
            }

            // Copy 32-byte array to 48-byte destination array starting at index 0.
            System.Buffer.BlockCopy(byConsKey, 0, byAeskey, 0, 32);

            // Copy 16-byte array to 48-byte destination array starting at index 32.
            System.Buffer.BlockCopy(byZone, 0, byAeskey, 32, 16);

            // Write on corresponding key 48-byte console's AES key.
            if (this.m__KMSIntObject.Write(uiPphAdmin, KMS_Service.InfoType.DATA, byAeskey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Generate the 2048-bit RSA keys.
            if (this.m__KMSIntObject.Generate(uiPubKey, KMS_Service.algorithm.RSA2048, 2048) < 0)
            {
                // The key pair is always RSA2048, whatever the security level.
                iRetVal = CSTClass.KMSMANAGER_CIPHER_ERROR; // error During the cyphering operations, the memory was not sufficient.
                return iRetVal;
            }

            // Indicate that the private key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiPrivKey, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Cipher the private key of RSA where the authentication process is twice.
            if (this.m__KMSIntObject.Store(uiPrivKey, uiPphAdmin, KMS_Service.algorithm.AES_256) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // Indicate that the public key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiPubKey, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Export the public key.
            if (this.m__KMSIntObject.Store(uiPubKey, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                // The public key is stored without a parent key or algorithm, which leaves it
                // unciphered.
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // 48 bytes matches the size of the parent keys read during authentication.
            Byte[] byPrimKeyRead   = new Byte[48];

            // Read the primary parent key that reads data from administrator.
            if (this.m__KMSIntObject.Read(this.m__pph_read_id, KMS_Service.InfoType.DATA, ref byPrimKeyRead) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_MOVE_ERROR; // error While moving a key to another key, the source key was not deciphered.
                return iRetVal;
            }

            // Write on new administrator's primary parent key for read, corresponding data.
            if (this.m__KMSIntObject.Write(uiReadPrimKeyAdmin, KMS_Service.InfoType.DATA, byPrimKeyRead) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Indicate that the primary parent key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiReadPrimKeyAdmin, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Store the primary paren key for administrator that reads the data.
            if (this.m__KMSIntObject.Store(uiReadPrimKeyAdmin, uiPubKey, this.m__store) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // Read the primary parent key that writes data from administrator.
            if (this.m__KMSIntObject.Read(this.m__pph_write_id, KMS_Service.InfoType.DATA, ref byPrimKeyRead) < 0)
            {
                // The buffer is reused, so the read parent key data is replaced by the write
                // parent key data from here on.
                iRetVal = CSTClass.KMSMANAGER_MOVE_ERROR; // error While moving a key to another key, the source key was not deciphered.
                return iRetVal;
            }

            // Write on new administrator's primary parent key for write, corresponding data.
            if (this.m__KMSIntObject.Write(uiWritePrimKeyAdmin, KMS_Service.InfoType.DATA, byPrimKeyRead) < 0)
            {
                 iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Indicate that the primary parent key belongs to zone 2.
            if (this.m__KMSIntObject.Write(uiWritePrimKeyAdmin, KMS_Service.InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE2)) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_WRITE_ERROR; // error While writing an item, the memory was not sufficient.
                return iRetVal;
            }

            // Store the primary paren key for administrator that writes the data.
            if (this.m__KMSIntObject.Store(uiWritePrimKeyAdmin, uiPubKey, this.m__store) < 0)
            {
                // The new administrator's write parent key is enciphered under its public key. It
                // is opened in AuthenticateAdmin through the matching private key.
                iRetVal = CSTClass.KMSMANAGER_STORE_ERROR; // error The selected key was not compatible with the selected process.
                return iRetVal;
            }

            // Load administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, this.m__pph_write_id, this.m__store_algo) < 0)
            {
                // Zone 1 is re-signed last so that the signature covers every key changed above.
                iRetVal = CSTClass.KMSMANAGER_LOAD_ERROR; // error The key loaded at the beginning is a pair key (zone 1 and zone 2).
                return iRetVal;
            }

            // Sign the first zone and:
            // Update, within dongle memory, updated public key.
            if (this.m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_SIGN_FAILED; // error The algorithm for cyphering the keys was not correct.
                return iRetVal;
            }

            return iRetVal;
        }

        /**
          * Delete a user.
          */ 
        public Int32 DeleteUser([In] Int32 i__index_user)
        {
            // Erases the keys AddNewUser created for this index, then re-signs zone 1. An erasure
            // that fails stops the method, and earlier erasures are not undone.
            Int32 iRetVal = CSTClass.KMSMANAGER_DELETE_SUCCESS; // succesfull operation.
            uint uiPrivKey           = CSTClass.ID_PRIV_USER + (uint)(2 * i__index_user);
            uint uiPubKey            = CSTClass.ID_PUB_USER + (uint)(2 * i__index_user);
            // This must match the downward formula in AddNewUser, or a different key would be
            // erased.
            uint uiReadPrimKeyUser   = CSTClass.ID_PPH_READ - (uint)i__index_user;

            // If the new user index is out of bounds.
            if ((i__index_user == 0) || (i__index_user > 100)) // Because identifiers for administratos are between 101 to 200.
            {
                // Rejects index 0 and anything above 100.
                iRetVal = CSTClass.KMSMANAGER_INVALID_INDEX; // This is not allowed to overpast some ID index within dongle memory.
                return iRetVal;
            }

            // If the administrator is not authenticated, it is not alowed to delete a user.
            if (!this.m__authenticate)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authentication failed.
                return iRetVal;
            }

            // Erase the store private key for user.
            if (this.m__KMSIntObject.Erase(uiPrivKey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Erase the non-hmac store public key for user.
            if (this.m__KMSIntObject.Erase(uiPubKey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Erase the non-hmac store primary parent key for user that reads the data.
            if (this.m__KMSIntObject.Erase(uiReadPrimKeyUser) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Load administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, this.m__pph_write_id, this.m__store_algo) < 0)
            {
                // Zone 1 is re-signed after the erasures so that its signature reflects the
                // reduced key set.
                iRetVal = CSTClass.KMSMANAGER_LOAD_ERROR; // The key loaded at the beginning is a pair key (zone 1 and zone 2).
                return iRetVal;
            }

            // Sign the first zone and:
            // Update, within dongle memory, updated public key.
            if (this.m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_SIGN_FAILED; // error The algorithm for cyphering the keys was not correct.
                return iRetVal;
            }
            
            return iRetVal;
        }

        /**
          * Delete an administrator.
          */
        public Int32 DeleteAdmin([In] Int32 i__index_admin)
        {
            // Erases the key pair and both parent keys of another administrator, then re-signs
            // zone 1. An erasure that fails stops the method, and earlier erasures are not undone.
            Int32 iRetVal = CSTClass.KMSMANAGER_DELETE_SUCCESS; // sucessfull operation.

            // These IDs follow the same formulas as AddNewAdmin and KMSMAdminInit.
            uint uiPubKey           = CSTClass.ID_PUB_ADMIN + (uint)(2 * i__index_admin);
            uint uiPrivKey          = CSTClass.ID_PRIV_ADMIN + (uint)(2 * i__index_admin);
            uint uiPphWriteAdmin    = CSTClass.ID_PPH_WRITE + (uint)i__index_admin;
            uint uiPphReadAdmin     = CSTClass.ID_PPH_READ + (uint)i__index_admin;

            // If the new user index is out of bounds.
            if ((this.m__admin_index == i__index_admin) || (i__index_admin > 100)) // Because identifiers for administratos are between 101 to 200 and administrator doesn't remove himself.
            {
                // The caller's own index is refused, so the keys of the current session are never
                // erased here.
                iRetVal = CSTClass.KMSMANAGER_INVALID_INDEX; // This is not allowed to overpast some ID index within dongle memory.
                return iRetVal;
            }

            // If the administrator is not authenticated, it is not alowed to delete a user.
            if (!m__authenticate)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authentication failed.
                return iRetVal;
            }

            // Erase the store private key for administrator.
            if (this.m__KMSIntObject.Erase(uiPrivKey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Erase the non-hmac store public key for administrator.
            if (this.m__KMSIntObject.Erase(uiPubKey) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Erase the non-hmac store primary parent key for administrator that reads the data.
            if (this.m__KMSIntObject.Erase(uiPphReadAdmin) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Erase the non-hmac store primary parent key for administrator for write for administrator.
            if (this.m__KMSIntObject.Erase(uiPphWriteAdmin) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_DELETE_FAILED; // The key was not deleted.
                return iRetVal;
            }

            // Load administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, this.m__pph_write_id, this.m__store_algo) < 0)
            {
                // Zone 1 is re-signed after the erasures so that its signature reflects the
                // reduced key set.
                iRetVal = CSTClass.KMSMANAGER_LOAD_ERROR; // The key loaded at the beginning is a pair key (zone 1 and zone 2).
                return iRetVal;
            }

            // Sign the first zone and:
            // Update, within dongle memory, updated public key.
            if (this.m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_SIGN_FAILED; // error The algorithm for cyphering the keys was not correct.
                return iRetVal;
            }

            return iRetVal;
        }

        /**
          * Write or modify data on dongle memory.
          */
        public Int32 WriteOrModifyData([In] data_type i__data_type, [In] Int32 i__index_key, [Out] Byte[] i__data)
        {
            // The order is: load all four zone keys, verify zone 1, unlock zone 3, verify zone 3,
            // write, then re-sign zone 1. Zone 3 is unlocked only after the zone 1 signature has
            // been verified.
            Int32 iRetVal = CSTClass.KMSMANAGER_WRITEDATA_SUCCESS; // successfull operation.

            // If the administrator is not authenticated, it is not alowed to write data.
            if (!this.m__authenticate)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authetication failed.
                return iRetVal;
            }

            // Load the administrator's public key for zone 1 (master public key for write).
            if (this.m__KMSIntObject.Load(CSTClass.ID_PUB_WRITE, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                // The write public key is loaded unciphered because it is needed to check the zone
                // 1 signature below.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authetication failed.
                return iRetVal;
            }

            // Load the administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_WRITE, this.m__pph_write_id, this.m__store_algo) < 0)
            {
                // The write private key is used by DataAdminAccess for the write and by the final
                // signing.
                iRetVal = CSTClass.KMSMANAGER_LOAD_ERROR; // The key loaded at the beginning is a pair key (zone 1 and zone 2).
                return iRetVal;
            }

            // Load the administrator's public key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PUB_READ, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_LOAD_ERROR; // The key loaded at the beginning is a pair key (zone 1 and zone 2).
                return iRetVal;
            }

            // Load the administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_READ, this.m__pph_read_id, this.m__store_algo) < 0)
            {
                // The read private key is opened through this administrator's read parent key and
                // is needed to unlock zone 3.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authetication failed.
                return iRetVal;
            }

            // Check if the first zone was updated within dongle memory, with updated public key.
            if (this.m__KMSIntObject.CheckZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PUB_WRITE) < 0)
            {
                // A zone 1 signature that does not match the write public key stops the method
                // before zone 3 is touched.
                iRetVal = CSTClass.KMSMANAGER_CHECK_DATA_FAILED; // The public key for administrator is not the correct.
                return iRetVal;
            }

            // Unlock the third zone using the same administrator's private key.
            if (this.m__KMSIntObject.Unlock(CSTClass.ZONE3, CSTClass.ID_PRIV_READ, this.m__store) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_UNLOCK_DATA_FAILED; // En error will be obtained if the key is not correct.
                return iRetVal;
            }

            // Check if information got to zone 3 is correct. This means that the DES Header and the calculated HMAC SHA-1
            // is given to the lock of Zone 3 and another HMAC SHA-1 is calculated in the proper command. Us this method
            // for this porpose.
            if (this.m__KMSIntObject.CheckZone(CSTClass.ZONE3, this.m__store, CSTClass.ID_PUB_WRITE) < 0)
            {
                // Zone 3 is checked after unlocking, so a mismatch is caught before any data is
                // written.
                iRetVal = CSTClass.KMSMANAGER_CHECK_ZONE_FAILED; // The key for third zone was not updated into memory.
                return iRetVal;
            }

            // Writing or modifying data.
            iRetVal = this.m__DataAdminAccess.WriteOrModifyData(i__data_type, (uint)i__index_key, i__data, CSTClass.ID_PRIV_WRITE, 
                                                                 CSTClass.ID_PUB_READ, this.m__store_algo, this.m__lock_algo);

            // Sign the first zone and:
            // Update, within dongle memory, updated public key.
            if (this.m__KMSIntObject.SignZone(CSTClass.ZONE1, this.m__store, CSTClass.ID_PRIV_WRITE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_SIGN_FAILED; // The algorithm for signing the First Zone is wrong.
                return iRetVal;
            }

            // Zone 1 is signed even when the data write returned an error. That error code is
            // returned unless signing itself fails.
            return iRetVal;
        }

        /**
          * Read data from the dongle memory.
          */
        public Int32 ReadData([In] data_type i__data_type, [In] Int32 i__index_key, ref Byte[] o__data)
        {
            // Unlike WriteOrModifyData, this method loads only the read private key and the write
            // public key and checks no zone first.
            Int32 iRetVal = CSTClass.KMSMANAGER_READDATA_SUCCESS; // successfull operation.

            // If the administrator is not authenticated, it is not alowed to read data.
            if (!this.m__authenticate)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authetication failed.
                return iRetVal;
            }

            // Load the administrator's private key for zone 1.
            if (this.m__KMSIntObject.Load(CSTClass.ID_PRIV_READ, this.m__pph_read_id, this.m__store_algo) < 0)
            {
                // The read private key is opened through this administrator's read parent key,
                // deciphered in AuthenticateAdmin.
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authetication failed.
                return iRetVal;
            }

            // Load the administrator's public key for zone 1 (master).
            if (this.m__KMSIntObject.Load(CSTClass.ID_PUB_WRITE, CSTClass.NULL, KMS_Service.algorithm.NONE) < 0)
            {
                iRetVal = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED; // The authetication failed.
                return iRetVal;
            }

            // Read data.
            iRetVal = this.m__DataAdminAccess.ReadData(i__data_type, (ushort)i__index_key, CSTClass.ID_PRIV_READ, CSTClass.ID_PUB_WRITE,
                                                        this.m__store_algo, this.m__lock_algo, ref o__data);

            // The code from DataAdminAccess.ReadData is returned as is. Its index was cast to
            // ushort, so only the low 16 bits of i__index_key reach it.
            return iRetVal;
        }

        /**
          * Close the connection to the KMSMemory Dongle and initialize all variables and table that are attributes 
          * of this class.
          */
        public void Clear()
        {
            // Unload results are ignored, so every ID gets an unload attempt even when some keys
            // were never loaded. This requires KMSMAdminInit to have run.
            this.m__KMSIntObject.Unload(this.m__pph_admin_id);
            this.m__KMSIntObject.Unload(this.m__pub_admin_id);
            this.m__KMSIntObject.Unload(this.m__priv_admin_id);
            this.m__KMSIntObject.Unload(this.m__pph_write_id);
            this.m__KMSIntObject.Unload(this.m__pph_read_id);
            this.m__KMSIntObject.Unload(this.m__pub_read_admin);
            this.m__KMSIntObject.Unload(this.m__priv_read_admin);
            this.m__KMSIntObject.Unload(CSTClass.ID_PRIV_WRITE);
            this.m__KMSIntObject.Unload(CSTClass.ID_PUB_WRITE);
            this.m__KMSIntObject.Unload(this.m__admin_password_id);
            // Until AuthenticateAdmin succeeds again, every method that checks the flag returns
            // KMSMANAGER_AUTHENTICATION_FAILED.
            this.m__authenticate = false;
        }

        #endregion

        #endregion
    }
}
