/*
 * Gives one user, chosen by an index, access to key-store entries through a KMSdll instance.
 * KMSMUserInit must run first. It derives each per-user entry id from the index, creates the
 * KMSdll and DataUserAccess objects, and picks the algorithms from the stored security level.
 * AuthenticateUser turns a password into a 48-byte AES key and uses it to load the user's private
 * entry. Only full success sets the m__authenticate flag, which ModifyPasswordUser and ReadData
 * check first. ReadData loads the read and write entries and hands the zone checks and the read
 * itself to DataUserAccess, while Clear unloads the per-user entries and drops the flag.
 */
using System;
using System.Runtime.InteropServices;
using KMS_Service;

namespace KMS_Manager
{
    /// <summary>
    /// KMS Manager with user rights
    /// </summary>
    [ComVisible(true),Guid("246C60D9-C2A5-4458-8A63-10393023C26A")]
    public class KMSMUser : IKMSMUser
    {
        /// <summary>
        /// Handle on the key store. It is created in KMSMUserInit, and ReadData replaces it with a
        /// new instance if its first Load throws.
        /// </summary>
        private KMSdll m__KMSIntObject;

		/// <summary>
		/// Reader that holds its own KMSdll, separate from m__KMSIntObject. ReadData replaces it
		/// once if its ReadData call throws.
		/// </summary>
		private DataUserAccess m__DataUserAccess;
        
        /// <summary>
        /// The seven entry ids below are set by KMSMUserInit from the user index and are not
        /// changed afterwards. Clear unloads each of them.
        /// </summary>
        private UInt32 m__user_password_id;
		private UInt32 m__pph_user_prim;
		private UInt32 m__priv_user_id;
		private UInt32 m__pub_user_id;
		private UInt32 m__pph_read_id;
		private UInt32 m__priv_read_user;
		private UInt32 m__pub_read_user;
        /// <summary>
        /// Taken from the first byte of the stored security level. Only 0 and 10 select algorithms
        /// in KMSMUserInit.
        /// </summary>
        private UInt32 m__security_level;
		/// <summary>
		/// m__store_algo is the algorithm for loading ID_PRIV_READ in ReadData. m__store loads the
		/// read id during authentication and signs zone 1 when the password changes. m__lock_algo
		/// is passed on for zone checks and unlocks.
		/// </summary>
		private algorithm m__store_algo;
		private algorithm m__store;
		private algorithm m__lock_algo;
        /// <summary>
        /// Set true only at the end of a fully successful AuthenticateUser. It is cleared at the
        /// start of that method and by Clear.
        /// </summary>
        private Boolean m__authenticate;

        public void KMSMUserInit([In]Int32 i__user_index)
        {
            byte[] l_security_level = new byte[4];

            // Primary and password ids step by one per user, public and private ids step by two,
            // and the read ids count down from their bases. For index 3, m__pub_user_id is
            // ID_PUB_USER + 6 and m__pph_read_id is ID_PPH_READ - 3.
            m__pph_user_prim = CSTClass.ID_PPH_USER_PRIM + (UInt32)i__user_index;
            m__user_password_id	= CSTClass.ID_MEMS_USER_PASSWORD + (UInt32)i__user_index;
            m__pub_user_id = CSTClass.ID_PUB_USER + (UInt32)(2 * i__user_index);
            m__priv_user_id = CSTClass.ID_PRIV_USER + (UInt32)(2 * i__user_index);
            m__pph_read_id = CSTClass.ID_PPH_READ - (UInt32)i__user_index;
            m__priv_read_user = CSTClass.ID_PRIV_READ - (UInt32)(2 * i__user_index);
            m__pub_read_user = CSTClass.ID_PUB_READ - (UInt32)(2 * i__user_index);

            m__KMSIntObject = new KMSdll();
            m__DataUserAccess = new DataUserAccess();

            // The security level has its own entry, loaded with no key and no algorithm. Only byte
            // 0 of the 4-byte buffer is used.
            m__KMSIntObject.Load(CSTClass.ID_SECURITY_LEVEL, CSTClass.NULL, algorithm.NONE);
            m__KMSIntObject.Read(CSTClass.ID_SECURITY_LEVEL, InfoType.DATA, ref l_security_level);

            m__security_level = Convert.ToUInt32(l_security_level[0]);

            // Any level other than 0 or 10 leaves the three algorithm fields as they were. On a
            // first call that is the zero value of algorithm.
            if (m__security_level == 0)
            {
                m__store_algo = algorithm.NONE;
                m__store = algorithm.NONE;
                m__lock_algo = algorithm.NONE;
            }
            else if (m__security_level == 10)
            {
                m__store_algo = algorithm.AES_256;
                m__lock_algo = algorithm.RSA2048;
                m__store = algorithm.RSA2048;
            }
        }

        public int AuthenticateUser([In]byte[] i__password)
        {
            byte[] l__pph_user_priv = new Byte[20];
            byte[] l_password_plus_pph_user_priv = new Byte[48];
            byte[] l_pph_user_priv_beg = new Byte[32];
            byte[] l_add_in_end = new Byte[16];
            int l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_SUCCESS;

            // The flag is cleared before any step, so a failed attempt also revokes an earlier
            // successful login on this object.
            m__authenticate = false;
            // The password goes into a temporary entry so the store can hash it into
            // m__pph_user_prim, which is first typed as an AES key.
            if (m__KMSIntObject.Write(m__user_password_id, InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Write(m__user_password_id, InfoType.DATA, i__password) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Write(m__pph_user_prim, InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Hash(m__user_password_id, algorithm.SHA1, i__password, m__pph_user_prim) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return l_ret;
            }
            // The plaintext password entry is unloaded once it has been hashed, and a failure here
            // is reported as a memory error.
            if (m__KMSIntObject.Unload(m__user_password_id) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_MEMORY_ERROR;
                return l_ret;
            }
            // Reads back the 20-byte SHA-1 digest. A failure here returns the hash error code,
            // while a failing Hash call above returns the cipher error code.
            if (m__KMSIntObject.Read(m__pph_user_prim, InfoType.DATA, ref l__pph_user_priv) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_HASH_ERROR;
                return l_ret;
            }
            // The digest d0..d19 is stretched to 48 bytes. The first 32 are d0..d19 followed by
            // d0..d11, and the last 16 are d0..d15.
            for (Int32 l_index = 0; l_index < 16; l_index++)
            {
                l_add_in_end[l_index] = l__pph_user_priv[l_index];
            }
            for (Int32 l_index = 0; l_index < 32; l_index++)
            {
                if (l_index < 20)
                {
                    l_pph_user_priv_beg[l_index] = l__pph_user_priv[l_index];
                }
                else
                {
                    l_pph_user_priv_beg[l_index] = l__pph_user_priv[l_index - 20];
                }
            }
            Buffer.BlockCopy(l_pph_user_priv_beg, 0, l_password_plus_pph_user_priv, 0, 32);
            Buffer.BlockCopy(l_add_in_end, 0, l_password_plus_pph_user_priv, 32, 16);
            // Overwrites the digest in the entry with the 48-byte key, which the next Load uses
            // with AES_256.
            if (m__KMSIntObject.Write(m__pph_user_prim, InfoType.DATA, l_password_plus_pph_user_priv) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l_ret;
            }
            // Loading the private user entry with the derived key is the password check. A failure
            // here, or in the next Load, returns authentication failed and leaves the flag false.
            if (m__KMSIntObject.Load(m__priv_user_id, m__pph_user_prim, algorithm.AES_256) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return l_ret;
            }
            // The read entry is loaded through the private user entry with m__store, so it depends
            // on the previous Load having succeeded.
            if (m__KMSIntObject.Load(m__pph_read_id, m__priv_user_id, m__store) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return l_ret;
            }
            m__authenticate = true;

            return l_ret;
        }

        public int ModifyPasswordUser([In]byte[] i__new_password_user)
        {
            byte[] l__pph_user_priv = new Byte[20];
            byte[] l_password_plus_pph_user_priv = new Byte[48];
            byte[] l_pph_user_priv_beg = new Byte[32];
            byte[] l_add_in_end = new Byte[16];
            int l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_SUCCESS;

            // Requires a prior successful AuthenticateUser on this object. This method leaves the
            // flag unchanged.
            if (!m__authenticate)
            {
                l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return l_ret;
            }
            // Derives the new 48-byte key the same way AuthenticateUser does. Write failures in
            // this part report a memory error.
            if (m__KMSIntObject.Write(m__user_password_id, InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET")) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_MEMORY_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Write(m__user_password_id, InfoType.DATA, i__new_password_user) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_MEMORY_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Write(m__pph_user_prim, InfoType.TYPE, CSTClass.StrToByteArray("AES_KEY")) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_MEMORY_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Hash(m__user_password_id, algorithm.SHA1, i__new_password_user, m__pph_user_prim) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_CIPHER_ERROR;
                return l_ret;
            }
            if (m__KMSIntObject.Read(m__pph_user_prim, InfoType.DATA, ref l__pph_user_priv) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_HASH_ERROR;
                return l_ret;
            }
            for (Int32 l_index = 0; l_index < 16; l_index++)
            {
                l_add_in_end[l_index] = l__pph_user_priv[l_index];
            }
            for (Int32 l_index = 0; l_index < 32; l_index++)
            {
                if (l_index < 20)
                {
                    l_pph_user_priv_beg[l_index] = l__pph_user_priv[l_index];
                }
                else
                {
                    l_pph_user_priv_beg[l_index] = l__pph_user_priv[l_index - 20];
                }
            }
            Buffer.BlockCopy(l_pph_user_priv_beg, 0, l_password_plus_pph_user_priv, 0, 32);
            Buffer.BlockCopy(l_add_in_end, 0, l_password_plus_pph_user_priv, 32, 16);
            if (m__KMSIntObject.Write(m__pph_user_prim, InfoType.DATA, l_password_plus_pph_user_priv) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l_ret;
            }
            // Re-stores the private user entry under the new key. Later AuthenticateUser calls
            // then derive a key that matches this store only from the new password.
            if (m__KMSIntObject.Store(m__priv_user_id, m__pph_user_prim, algorithm.AES_256) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_STORE_ERROR;
                return l_ret;
            }
            // Zone 1 is signed with m__store and the public write entry. DataUserAccess.ReadData
            // later checks this zone with the lock algorithm and that same entry.
            if (m__KMSIntObject.Load(CSTClass.ID_PUB_WRITE, CSTClass.NULL, algorithm.NONE) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return l_ret;
            }
            if (m__KMSIntObject.SignZone(CSTClass.ZONE1, m__store, CSTClass.ID_PUB_WRITE) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_SIGN_FAILED;
                return l_ret;
            }

            return l_ret;
        }

        public int ReadData([In]data_type i__data_type, [In]Int32 i__index_key, ref byte[] o__data)
        {
            int l_ret = CSTClass.KMSMANAGER_READDATA_SUCCESS;

            // Without a successful AuthenticateUser, nothing is loaded and authentication failed
            // is returned.
            if (!m__authenticate)
            {
                l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return l_ret;
            }
            // If Load throws, the KMSdll is replaced and the Load is retried once. A second
            // exception is not caught, and the new instance stays in the field.
            try
            {
                if (m__KMSIntObject.Load(CSTClass.ID_PRIV_READ, m__pph_read_id, m__store_algo) < 0)
                {
                    l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                    return l_ret;
                }
            }
            catch (Exception)
            {
                m__KMSIntObject = new KMSdll();

                if (m__KMSIntObject.Load(CSTClass.ID_PRIV_READ, m__pph_read_id, m__store_algo) < 0)
                {
                    l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                    return l_ret;
                }
            }
            // The public write entry is loaded here and again inside DataUserAccess.ReadData,
            // which works on its own KMSdll.
            if (m__KMSIntObject.Load(CSTClass.ID_PUB_WRITE, CSTClass.NULL, algorithm.NONE) < 0)
            {
                l_ret = CSTClass.KMSMANAGER_AUTHENTICATION_FAILED;
                return l_ret;
            }

            // A throwing read gets one retry on a fresh DataUserAccess. Its result code, success
            // or failure, is returned unchanged.
            try
            {

                l_ret = m__DataUserAccess.ReadData(
                                    i__data_type,
                                    (UInt16)i__index_key,
                                    CSTClass.ID_PRIV_READ,
                                    CSTClass.ID_PUB_WRITE,
                                    m__store_algo,
                                    m__lock_algo,
                                    ref o__data);
            
            }
            catch (Exception)
            {
                m__DataUserAccess = new DataUserAccess();

                l_ret = m__DataUserAccess.ReadData(
                                    i__data_type,
                                    (UInt16)i__index_key,
                                    CSTClass.ID_PRIV_READ,
                                    CSTClass.ID_PUB_WRITE,
                                    m__store_algo,
                                    m__lock_algo,
                                    ref o__data);
                    
            }

            return l_ret;
        }

        /// <summary>
        /// Clear all objects
        /// </summary>
        public void Clear()
        {
            // Unload results are ignored, and the security-level and public write entries are not
            // unloaded here. After Clear, ReadData and ModifyPasswordUser return authentication
            // failed until AuthenticateUser succeeds again.
            m__KMSIntObject.Unload(m__pph_user_prim);
            m__KMSIntObject.Unload(m__user_password_id);
            m__KMSIntObject.Unload(m__pub_user_id);
            m__KMSIntObject.Unload(m__priv_user_id);
            m__KMSIntObject.Unload(m__pph_read_id);
            m__KMSIntObject.Unload(m__priv_read_user);
            m__KMSIntObject.Unload(m__pub_read_user);
            m__authenticate = false;
        }

    }

}
