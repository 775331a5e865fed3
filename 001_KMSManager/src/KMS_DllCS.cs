/*
 * Maps data types to key-store entry ids and reads or writes those entries inside protected zones.
 * DataUserAccess owns a KMSdll instance in a public field, so DataAdminAccess, which inherits from
 * it, works on the same instance. ReadData and WriteOrModifyData both translate the data type with
 * DataTypeToId first and stop on a negative result. A write puts an entry in zone 3, stores it,
 * and signs and locks that zone with admin entries. A read checks zone 1, unlocks and checks zone
 * 3, then loads and reads the entry.
 */
using System;
using System.Text;
using KMS_Service;

namespace KMS_Manager
{
    /// <summary>
    /// Reading side of the data access. Each instance creates its own KMSdll in the constructor,
    /// apart from the one KMSMUser holds.
    /// </summary>
    internal class DataUserAccess
    {

        /// <summary>
        /// Public so that DataAdminAccess can call the store directly. It is assigned by the
        /// constructor.
        /// </summary>
        public KMSdll m__KMSIntObject = null;

	    public DataUserAccess()
	    {
            m__KMSIntObject = new KMSdll();
	    }

        /// <summary>
        /// Translates a data type to its entry id through a fixed chain of comparisons. Each listed
        /// type sets o__data_id and returns 0. Any other type returns KMSMANAGER_INVALID_INDEX and
        /// leaves o__data_id untouched, so the caller keeps its initial 0.
        /// </summary>
        public int DataTypeToId(data_type i__data_type, ref uint o__data_id)
        {
            int l__ret = 0;

            // For example, data_type.DESF_AES_FILE runs down the chain to its branch, sets
            // o__data_id to CSTClass.ID_DESF_AES_FILE and returns 0.
            if(i__data_type == data_type.MIFARE_A)
            {
                o__data_id  = CSTClass.ID_MIFARE_A;
                return l__ret;
            }
            else if(i__data_type == data_type.MIFARE_A_OLD)
            {
                o__data_id  = CSTClass.ID_MIFARE_A_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.MIFARE_A_DEFAULT)
            {
                o__data_id  = CSTClass.ID_MIFARE_A_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.MIFARE_B)
            {
                o__data_id  = CSTClass.ID_MIFARE_B;
                return l__ret;
            }
            else if(i__data_type == data_type.MIFARE_B_OLD)
            {
                o__data_id  = CSTClass.ID_MIFARE_B_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.MIFARE_B_DEFAULT)
            {
                o__data_id  = CSTClass.ID_MIFARE_B_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_CARD)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_CARD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_APPLI)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_APPLI;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_FILE)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_FILE;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_CARD_OLD)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_CARD_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_APPLI_OLD)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_APPLI_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_FILE_OLD)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_FILE_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_CARD_DEFAULT)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_CARD_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_APPLI_DEFAULT)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_APPLI_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_FILE_DEFAULT)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_FILE_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_CARD_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_CARD_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_APPLI_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_APPLI_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_FILE_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_FILE_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_CARD_OLD_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_CARD_OLD_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_APPLI_OLD_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_APPLI_OLD_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_FILE_OLD_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_FILE_OLD_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_CARD_DEFAULT_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_CARD_DEFAULT_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_APPLI_DEFAULT_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_APPLI_DEFAULT_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_DES3_FILE_DEFAULT_VERSION)
            {
                o__data_id  = CSTClass.ID_DESF_DES3_FILE_DEFAULT_VERSION;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_CARD)
            {
                o__data_id  = CSTClass.ID_DESF_AES_CARD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_APPLI)
            {
                o__data_id  = CSTClass.ID_DESF_AES_APPLI;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_FILE)
            {
                o__data_id  = CSTClass.ID_DESF_AES_FILE;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_CARD_OLD)
            {
                o__data_id  = CSTClass.ID_DESF_AES_CARD_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_APPLI_OLD)
            {
                o__data_id  = CSTClass.ID_DESF_AES_APPLI_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_FILE_OLD)
            {
                o__data_id  = CSTClass.ID_DESF_AES_FILE_OLD;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_CARD_DEFAULT)
            {
                o__data_id  = CSTClass.ID_DESF_AES_CARD_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_APPLI_DEFAULT)
            {
                o__data_id  = CSTClass.ID_DESF_AES_APPLI_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.DESF_AES_FILE_DEFAULT)
            {
                o__data_id  = CSTClass.ID_DESF_AES_FILE_DEFAULT;
                return l__ret;
            }
            else if(i__data_type == data_type.CIPHER_DATA)
            {
                o__data_id  = CSTClass.ID_CIPHER_DATA;
                return l__ret;
            }
            else if(i__data_type == data_type.MORPHOCITIZ32_KEY)
            {
                o__data_id  = CSTClass.ID_MORPHOCITIZ32_KEY;
            }
            else if(i__data_type == data_type.MORPHOCITIZ32_KEY_OLD)
            {
                o__data_id  = CSTClass.ID_MORPHOCITIZ32_KEY_OLD;
            }
            else if(i__data_type == data_type.MORPHOCITIZ32_KEY_DEFAULT)
            {
                o__data_id  = CSTClass.ID_MORPHOCITIZ32_KEY_DEFAULT;
            }
            else if(i__data_type == data_type.PAYSAGE_KEY)
            {
                o__data_id  = CSTClass.ID_PAYSAGE_KEY;
            }
            else if(i__data_type == data_type.PAYSAGE_KEY_OLD)
            {
                o__data_id  = CSTClass.ID_PAYSAGE_KEY_OLD;
            }
            else if(i__data_type == data_type.PAYSAGE_KEY_DEFAULT)
            {
                o__data_id  = CSTClass.ID_PAYSAGE_KEY_DEFAULT;
            }
            else
            {
                // Callers stop only on a negative result, so this constant has to stay negative
                // for an unknown type to be rejected.
                l__ret = CSTClass.KMSMANAGER_INVALID_INDEX;
                return l__ret;
            }

            return l__ret;
        }

        /// <summary>
        /// Reads one entry after verifying both zones. Each failing step returns at once with its
        /// own code, and o__data is touched only by the final Read. KMSMUser calls this with
        /// ID_PRIV_READ and ID_PUB_WRITE, which it has already loaded in its own KMSdll.
        /// </summary>
        public int ReadData(data_type i__data_type, UInt16 i__index_key,
            UInt32 i__priv_read_user,
		    UInt32 i__pub_write,
		    algorithm i__store_algo,
		    algorithm i__lock_algo,
            ref byte[] o__data)
        {
            int l__ret = 0;
            UInt32 l_data_id = 0;

            if(DataTypeToId(i__data_type, ref l_data_id)< 0)
            {
                l__ret = CSTClass.KMSMANAGER_INVALID_INDEX;
                return l__ret;
            }

            // The public write entry is loaded into this object's store because both CheckZone
            // calls below verify against it.
            if(m__KMSIntObject.Load(i__pub_write, CSTClass.NULL, algorithm.NONE)<0)
            {
                l__ret = CSTClass.KMSMANAGER_LOAD_ERROR;
                return l__ret;
            }
            // Zone 1, which ModifyPasswordUser signs, is verified before anything in zone 3 is
            // touched.
            if(m__KMSIntObject.CheckZone(CSTClass.ZONE1, i__lock_algo, i__pub_write)<0)
            {
                l__ret = CSTClass.KMSMANAGER_CHECK_DATA_FAILED;
                return l__ret;
            }
            // Reverses WriteOrModifyData, which signs zone 3 with the private write entry and
            // locks it with the public read entry. Here it is unlocked with the private read
            // entry, then checked with the public write entry.
            if(m__KMSIntObject.Unlock(CSTClass.ZONE3, i__priv_read_user, i__lock_algo)<0)
            {
                l__ret = CSTClass.KMSMANAGER_UNLOCK_DATA_FAILED;
                return l__ret;
            }
            if(m__KMSIntObject.CheckZone(CSTClass.ZONE3, i__lock_algo, i__pub_write)<0)
            {
                l__ret = CSTClass.KMSMANAGER_CHECK_ZONE_FAILED;
                return l__ret;
            }
            // The data entry is loaded with no key and no algorithm, and only after both zone 3
            // steps have passed.
            if(m__KMSIntObject.Load(l_data_id, CSTClass.NULL, algorithm.NONE)<0)
            {
                l__ret = CSTClass.KMSMANAGER_LOAD_ERROR;
                return l__ret;
            }
            // The caller's buffer is passed by reference and filled from the entry's data.
            if(m__KMSIntObject.Read(l_data_id, InfoType.DATA, ref o__data)<0)
            {
                l__ret = CSTClass.KMSMANAGER_READ_ERROR;
                return l__ret;
            }

            return l__ret;
        }
    }

    /// <summary>
    /// Adds writing to the inherited DataTypeToId and ReadData and uses the inherited KMSdll, so a
    /// single instance can both write and read entries.
    /// </summary>
    internal class DataAdminAccess : DataUserAccess
    {
        /// <summary>
        /// Writes the caller's bytes into the entry for the data type, assigns it to zone 3, stores
        /// it, then signs and locks zone 3. Any failing step returns at once, and entries written
        /// by earlier steps remain as they are.
        /// </summary>
        public int WriteOrModifyData(data_type i__data_type, UInt32 i__index_key, byte[] i__data,
		    UInt32 i__priv_write_admin,
		    UInt32 i__pub_read_admin,
		    algorithm i__store_algo,
		    algorithm i__lock_algo)
        {
            int l__ret = 0;
            UInt32 l_data_id = 0;

            if(DataTypeToId(i__data_type, ref l_data_id) < 0)
            {
                l__ret = CSTClass.KMSMANAGER_INVALID_INDEX;
                return l__ret;
            }

            // The entry is first typed NOT_SET, as KMSMUser does for its temporary password entry,
            // and then filled with the data.
            if(m__KMSIntObject.Write(l_data_id, InfoType.TYPE, CSTClass.StrToByteArray("NOT_SET"))<0)
            {
                l__ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l__ret;
            }
            if(m__KMSIntObject.Write(l_data_id, InfoType.DATA, i__data)<0)
            {
                l__ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l__ret;
            }
            // The zone number is written as the bytes BitConverter produces, in the machine's byte
            // order.
            if(m__KMSIntObject.Write(l_data_id, InfoType.ZONE, BitConverter.GetBytes(CSTClass.ZONE3))<0)
            {
                l__ret = CSTClass.KMSMANAGER_WRITE_ERROR;
                return l__ret;
            }
            // Stored with no key and no algorithm. The zone is then signed with the private write
            // entry and locked with the public read entry.
            if(m__KMSIntObject.Store(l_data_id, CSTClass.NULL, algorithm.NONE)<0)
            {
                l__ret = CSTClass.KMSMANAGER_STORE_ERROR;
                return l__ret;
            }
            // SignZone and Lock failures both return KMSMANAGER_CHECK_ZONE_FAILED, so a caller
            // cannot tell which of the two steps failed.
            if(m__KMSIntObject.SignZone(CSTClass.ZONE3, i__lock_algo, i__priv_write_admin)<0)
            {
                l__ret = CSTClass.KMSMANAGER_CHECK_ZONE_FAILED;
                return l__ret;
            }
            if(m__KMSIntObject.Lock(CSTClass.ZONE3, i__pub_read_admin, i__lock_algo)<0)
            {
                l__ret = CSTClass.KMSMANAGER_CHECK_ZONE_FAILED;
                return l__ret;
            }

            return l__ret;
        }
    };
}
