/*
 * Defines shared numeric identifiers, integer result codes and the COM-visible contracts for a key
 * management component. CSTClass holds mutable static values. The three interfaces split the
 * operations into administrator actions, user actions and store initialisation. Their methods pass
 * keys and passwords as byte arrays and return int results. The data_type enum lets COM callers
 * choose which kind of stored key a read or write applies to, using its ordinal value.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;

namespace KMS_Manager
{
    /// <summary>
    /// Static holder for identifier numbers, result codes and zone numbers, plus one string helper.
    /// Every value is a non-readonly static field rather than a const, so any code can reassign it
    /// at run time, and none of them can be used as a case label in a switch statement.
    /// </summary>
    static class CSTClass
    {
        /// <summary>
        /// Converts each character to one byte with ASCII encoding, so "AB" becomes { 0x41, 0x42 },
        /// an empty string gives an empty array, any character above 0x7F becomes '?' (0x3F), and a
        /// null string makes GetBytes throw ArgumentNullException.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }
        /// <summary>
        /// Password, passphrase and key-pair identifiers for the administrator and user roles. Each
        /// role's entries share a pattern that differs only in the fourth-from-last digit. Any new
        /// identifier added anywhere in this class must not reuse an existing number.
        /// </summary>
        public static UInt32 ID_MEMS_ADMIN_PASSWORD = 81000100;
        public static UInt32 ID_PPH_ADMIN_PRIM = 81010100;

        public static UInt32 ID_PRIV_ADMIN = 82040101;
        public static UInt32 ID_PUB_ADMIN = 82040100;
        public static UInt32 ID_PPH_WRITE = 81030100;
        public static UInt32 ID_PRIV_WRITE = 82020101;
        public static UInt32 ID_PUB_WRITE = 82020100;
        public static UInt32 ID_MEMS_USER_PASSWORD = 81000000;
        public static UInt32 ID_PPH_USER_PRIM = 81010000;
        public static UInt32 ID_PRIV_USER = 82040001;
        public static UInt32 ID_PUB_USER = 82040000;
        public static UInt32 ID_PRIV_READ = 82020001;
        public static UInt32 ID_PUB_READ = 82020000;
        public static UInt32 ID_PPH_READ = 81030000;

        /// <summary>
        /// Key families below come in three variants, told apart only by the _OLD and _DEFAULT
        /// suffixes on otherwise identical names.
        /// </summary>
        public static UInt32 ID_MIFARE_A = 1410000;
        public static UInt32 ID_MIFARE_A_OLD = 1410080;
        public static UInt32 ID_MIFARE_A_DEFAULT = 1410160;

        public static UInt32 ID_MIFARE_B = 1420000;
        public static UInt32 ID_MIFARE_B_OLD = 1420080;
        public static UInt32 ID_MIFARE_B_DEFAULT = 1420160;

        /// <summary>
        /// Each DES3 card, application and file identifier is paired with a _VERSION identifier one
        /// greater, for example 2530100 and 2530101.
        /// </summary>
        public static UInt32 ID_DESF_DES3_CARD = 2530100;
        public static UInt32 ID_DESF_DES3_CARD_VERSION = 2530101;
        public static UInt32 ID_DESF_DES3_APPLI = 2530200;
        public static UInt32 ID_DESF_DES3_APPLI_VERSION = 2530201;
        public static UInt32 ID_DESF_DES3_FILE = 2530300;
        public static UInt32 ID_DESF_DES3_FILE_VERSION = 2530301;

        public static UInt32 ID_DESF_DES3_CARD_OLD = 2530180;
        public static UInt32 ID_DESF_DES3_CARD_OLD_VERSION = 2530181;
        public static UInt32 ID_DESF_DES3_APPLI_OLD = 2530280;
        public static UInt32 ID_DESF_DES3_APPLI_OLD_VERSION = 2530281;
        public static UInt32 ID_DESF_DES3_FILE_OLD = 2530380;
        public static UInt32 ID_DESF_DES3_FILE_OLD_VERSION = 2530381;

        public static UInt32 ID_DESF_DES3_CARD_DEFAULT = 2530140;
        public static UInt32 ID_DESF_DES3_CARD_DEFAULT_VERSION = 2530141;
        public static UInt32 ID_DESF_DES3_APPLI_DEFAULT = 2530240;
        public static UInt32 ID_DESF_DES3_APPLI_DEFAULT_VERSION = 2530241;
        public static UInt32 ID_DESF_DES3_FILE_DEFAULT = 2530340;
        public static UInt32 ID_DESF_DES3_FILE_DEFAULT_VERSION = 2530341;

        public static UInt32 ID_DESF_AES_CARD = 2540100;
        public static UInt32 ID_DESF_AES_APPLI = 2540200;
        public static UInt32 ID_DESF_AES_FILE = 2540300;

        public static UInt32 ID_DESF_AES_CARD_OLD = 2540180;
        public static UInt32 ID_DESF_AES_APPLI_OLD = 2540280;
        public static UInt32 ID_DESF_AES_FILE_OLD = 2540380;

        public static UInt32 ID_DESF_AES_CARD_DEFAULT = 2540140;
        public static UInt32 ID_DESF_AES_APPLI_DEFAULT = 2540240;
        public static UInt32 ID_DESF_AES_FILE_DEFAULT = 2540340;

        /// <summary>
        /// The thirty-two default and old entries run consecutively from 3500000 to 3500031, two
        /// per page for pages 0 to 7. The current keys continue the same run at 3500032.
        /// </summary>
        public static UInt32 ID_ICLASS_PAGE_0_KEY1_DEFAULT = 3500000;
        public static UInt32 ID_ICLASS_PAGE_0_KEY2_DEFAULT = 3500001;
        public static UInt32 ID_ICLASS_PAGE_1_KEY1_DEFAULT = 3500002;
        public static UInt32 ID_ICLASS_PAGE_1_KEY2_DEFAULT = 3500003;
        public static UInt32 ID_ICLASS_PAGE_2_KEY1_DEFAULT = 3500004;
        public static UInt32 ID_ICLASS_PAGE_2_KEY2_DEFAULT = 3500005;
        public static UInt32 ID_ICLASS_PAGE_3_KEY1_DEFAULT = 3500006;
        public static UInt32 ID_ICLASS_PAGE_3_KEY2_DEFAULT = 3500007;
        public static UInt32 ID_ICLASS_PAGE_4_KEY1_DEFAULT = 3500008;
        public static UInt32 ID_ICLASS_PAGE_4_KEY2_DEFAULT = 3500009;
        public static UInt32 ID_ICLASS_PAGE_5_KEY1_DEFAULT = 3500010;
        public static UInt32 ID_ICLASS_PAGE_5_KEY2_DEFAULT = 3500011;
        public static UInt32 ID_ICLASS_PAGE_6_KEY1_DEFAULT = 3500012;
        public static UInt32 ID_ICLASS_PAGE_6_KEY2_DEFAULT = 3500013;
        public static UInt32 ID_ICLASS_PAGE_7_KEY1_DEFAULT = 3500014;
        public static UInt32 ID_ICLASS_PAGE_7_KEY2_DEFAULT = 3500015;
        public static UInt32 ID_ICLASS_PAGE_0_KEY1_OLD = 3500016;
        public static UInt32 ID_ICLASS_PAGE_0_KEY2_OLD = 3500017;
        public static UInt32 ID_ICLASS_PAGE_1_KEY1_OLD = 3500018;
        public static UInt32 ID_ICLASS_PAGE_1_KEY2_OLD = 3500019;
        public static UInt32 ID_ICLASS_PAGE_2_KEY1_OLD = 3500020;
        public static UInt32 ID_ICLASS_PAGE_2_KEY2_OLD = 3500021;
        public static UInt32 ID_ICLASS_PAGE_3_KEY1_OLD = 3500022;
        public static UInt32 ID_ICLASS_PAGE_3_KEY2_OLD = 3500023;
        public static UInt32 ID_ICLASS_PAGE_4_KEY1_OLD = 3500024;
        public static UInt32 ID_ICLASS_PAGE_4_KEY2_OLD = 3500025;
        public static UInt32 ID_ICLASS_PAGE_5_KEY1_OLD = 3500026;
        public static UInt32 ID_ICLASS_PAGE_5_KEY2_OLD = 3500027;
        public static UInt32 ID_ICLASS_PAGE_6_KEY1_OLD = 3500028;
        public static UInt32 ID_ICLASS_PAGE_6_KEY2_OLD = 3500029;
        public static UInt32 ID_ICLASS_PAGE_7_KEY1_OLD = 3500030;
        public static UInt32 ID_ICLASS_PAGE_7_KEY2_OLD = 3500031;

        /// <summary>
        /// The MORPHOCITIZ32 and PAYSAGE groups each use three consecutive numbers, default, old,
        /// then current, starting at 4500000 and 4500010.
        /// </summary>
        public static UInt32 ID_MORPHOCITIZ32_KEY_DEFAULT = 4500000;
        public static UInt32 ID_MORPHOCITIZ32_KEY_OLD = 4500001;
        public static UInt32 ID_MORPHOCITIZ32_KEY = 4500002;

        public static UInt32 ID_PAYSAGE_KEY_DEFAULT = 4500010;
        public static UInt32 ID_PAYSAGE_KEY_OLD = 4500011;
        public static UInt32 ID_PAYSAGE_KEY = 4500012;

        /// <summary>
        /// Continues the iClass sequence at 3500032 to 3500047, immediately after the last old key
        /// at 3500031.
        /// </summary>
        public static UInt32 ID_ICLASS_PAGE_0_KEY1 = 3500032;
        public static UInt32 ID_ICLASS_PAGE_0_KEY2 = 3500033;
        public static UInt32 ID_ICLASS_PAGE_1_KEY1 = 3500034;
        public static UInt32 ID_ICLASS_PAGE_1_KEY2 = 3500035;
        public static UInt32 ID_ICLASS_PAGE_2_KEY1 = 3500036;
        public static UInt32 ID_ICLASS_PAGE_2_KEY2 = 3500037;
        public static UInt32 ID_ICLASS_PAGE_3_KEY1 = 3500038;
        public static UInt32 ID_ICLASS_PAGE_3_KEY2 = 3500039;
        public static UInt32 ID_ICLASS_PAGE_4_KEY1 = 3500040;
        public static UInt32 ID_ICLASS_PAGE_4_KEY2 = 3500041;
        public static UInt32 ID_ICLASS_PAGE_5_KEY1 = 3500042;
        public static UInt32 ID_ICLASS_PAGE_5_KEY2 = 3500043;
        public static UInt32 ID_ICLASS_PAGE_6_KEY1 = 3500044;
        public static UInt32 ID_ICLASS_PAGE_6_KEY2 = 3500045;
        public static UInt32 ID_ICLASS_PAGE_7_KEY1 = 3500046;
        public static UInt32 ID_ICLASS_PAGE_7_KEY2 = 3500047;

        public static UInt32 ID_CIPHER_DATA = 11550100;
        public static UInt32 ID_SECURITY_LEVEL = 11000000;
        public static UInt32 ID_KMS_MANAGER_VERSION = 11000001;

        /// <summary>
        /// Every success code is 0, so success cannot tell which operation ran. Failures are
        /// distinct negative values from -1 to -17, and a caller can treat any negative result as
        /// an error.
        /// </summary>
        public static int KMSMANAGER_WRITEDATA_SUCCESS = 0;
        public static int KMSMANAGER_INIT_SUCCESS = 0;
        public static int KMSMANAGER_AUTHENTICATION_SUCCESS = 0;
        public static int KMSMANAGER_DELETE_SUCCESS = 0;
        public static int KMSMANAGER_ADDUSER_SUCCESS = 0;
        public static int KMSMANAGER_ADDADMIN_SUCCESS = 0;
        public static int KMSMANAGER_READDATA_SUCCESS = 0;
        public static int KMSMANAGER_MEMORY_ERROR = -1;
        public static int KMSMANAGER_CIPHER_ERROR = -2;
        public static int KMSMANAGER_AUTHENTICATION_FAILED = -3;
        public static int KMSMANAGER_STORE_ERROR = -4;
        public static int KMSMANAGER_LOAD_ERROR = -5;
        public static int KMSMANAGER_WRITE_ERROR = -6;
        public static int KMSMANAGER_READ_ERROR = -7;
        public static int KMSMANAGER_CHECK_ZONE_FAILED = -8;
        public static int KMSMANAGER_UNLOCK_DATA_FAILED = -9;
        public static int KMSMANAGER_CHECK_DATA_FAILED = -10;
        public static int KMSMANAGER_HASH_ERROR = -11;
        public static int KMSMANAGER_DELETE_FAILED = -12;
        public static int KMSMANAGER_SIGN_FAILED = -13;
        public static int KMSMANAGER_LOCK_ZONE_FAILED = -14;
        public static int KMSMANAGER_MOVE_ERROR = -15;
        public static int KMSMANAGER_INVALID_SECURITY_LEVEL = -16;
        public static int KMSMANAGER_INVALID_INDEX = -17;

        /**
        * NAME :   uint CST_NULL 
        * TYPE :   Constant (public)
        * DESC :   Indicates NULL value
        */
        public static UInt32 NULL = 0;
        /// <summary>
        /// Zone numbers 1 to 3; zero is already taken by NULL above.
        /// </summary>
        public static UInt32 ZONE1 = 1;
        public static UInt32 ZONE2 = 2;
        public static UInt32 ZONE3 = 3;
    }
}

namespace KMS_Manager
{
    /// <summary>
    /// Administrator operations exposed to COM clients under a fixed GUID. Changing the GUID, or
    /// reordering or inserting members, changes the interface layout existing COM clients were
    /// built against.
    /// </summary>
    [Guid("8D4758D6-6C5D-4ad0-81CD-E1A8DE26FF34")]
    [ComVisible(true)]
    public interface IKMSMAdmin
    {
        void KMSMAdminInit([In] System.Int32 i__admin_index);
        int AuthenticateAdmin([In] byte[] i__password);
        int ModifyPasswordAdmin([In] byte[] i__new_password);
        int AddNewUser([In] byte[] i__password_new, [In] int i__index_user);
        int AddNewAdmin([In] byte[] i__password_new, [In] int i__index_admin);
        int DeleteUser([In] int i__index_user);
        int DeleteAdmin([In] int i__index_admin);
        /// <summary>
        /// The data_type value and the index pick which stored entry receives the bytes in i__data.
        /// </summary>
        int WriteOrModifyData([In] data_type i__data_type, [In] int i__index_key, [In] byte[] i__data);
        /// <summary>
        /// o__data is passed by ref so the method can return a newly sized array to the caller
        /// instead of filling a buffer the caller allocated.
        /// </summary>
        int ReadData([In] data_type i__data_type, [In] int i__index_key, ref byte[] o__data);
        void Clear();
    }

    /// <summary>
    /// User-side contract. It offers authentication, password change and reading, but has no add,
    /// delete or write method.
    /// </summary>
    [ComVisible(true)]
    [Guid("C4C52EF5-751F-4f4d-B869-092310ACE41A")]
    public interface IKMSMUser
    {
        void KMSMUserInit([In] int i__user_index);

        int AuthenticateUser([In] byte[] i__password);

        int ModifyPasswordUser([In] byte[] i__new_password_user);

        int ReadData([In] data_type i__data_type, [In] int i__index_key, ref byte[] o__data);

        void Clear();
    }

    /// <summary>
    /// Store set-up contract taking a security level and a password as byte arrays. Its methods
    /// return int results like the other interfaces, except InitKMS, which returns nothing.
    /// </summary>
    [ComVisible(true)]
    [Guid("B9563DF3-373A-4986-B68B-340620D26D30")]
    public interface IKMSinit
    {
        void InitKMS([In] int i__security_level);

        int GenerateKMS([In] byte[] i__password);

        int InitDefaultKey([In] byte[] i__password);
    }

    /// <summary>
    /// Members have implicit values 0 to 39 in declaration order, so MIFARE_A is 0 and CIPHER_DATA
    /// is 39. These ordinals are what COM clients pass, so reordering or inserting members changes
    /// the meaning of existing callers' values. The ordinals do not equal the ID_ numbers in
    /// CSTClass. The enum has no iClass members, although CSTClass defines iClass identifiers.
    /// </summary>
    [Guid("749CAC3E-BA40-48eb-8A7E-9235F42F014C")]
    [ComVisible(true)]
    public enum data_type
    {
        MIFARE_A,
        MIFARE_A_OLD,
        MIFARE_A_DEFAULT,
        MIFARE_B,
        MIFARE_B_OLD,
        MIFARE_B_DEFAULT,
        DESF_DES3_CARD,
        DESF_DES3_CARD_VERSION,
        DESF_DES3_APPLI,
        DESF_DES3_APPLI_VERSION,
        DESF_DES3_FILE,
        DESF_DES3_FILE_VERSION,
        DESF_DES3_CARD_OLD,
        DESF_DES3_CARD_OLD_VERSION,
        DESF_DES3_APPLI_OLD,
        DESF_DES3_APPLI_OLD_VERSION,
        DESF_DES3_FILE_OLD,
        DESF_DES3_FILE_OLD_VERSION,
        DESF_DES3_CARD_DEFAULT,
        DESF_DES3_CARD_DEFAULT_VERSION,
        DESF_DES3_APPLI_DEFAULT,
        DESF_DES3_APPLI_DEFAULT_VERSION,
        DESF_DES3_FILE_DEFAULT,
        DESF_DES3_FILE_DEFAULT_VERSION,
        DESF_AES_CARD,
        DESF_AES_APPLI,
        DESF_AES_FILE,
        DESF_AES_CARD_OLD,
        DESF_AES_APPLI_OLD,
        DESF_AES_FILE_OLD,
        DESF_AES_CARD_DEFAULT,
        DESF_AES_APPLI_DEFAULT,
        DESF_AES_FILE_DEFAULT,
        MORPHOCITIZ32_KEY_DEFAULT,
        MORPHOCITIZ32_KEY_OLD,
        MORPHOCITIZ32_KEY,
        PAYSAGE_KEY_DEFAULT,
        PAYSAGE_KEY_OLD,
        PAYSAGE_KEY,
        CIPHER_DATA
    }
}
