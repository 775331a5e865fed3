using System;
using System.ServiceModel;
using System.Text;
using KMS_Manager;
using KMSServer;
using Xunit;

namespace Security.Tests
{
    /// <summary>Hosts the KMS stand-in in the test process at the address KMSdll calls.</summary>
    public class KMSServerFixture : IDisposable
    {
        /// <summary>
        /// Opening at KMSMemory.Address puts the server where KMSdll and the generated client
        /// connect; Dispose aborts the host, which drops open sessions without waiting for them.
        /// </summary>
        readonly ServiceHost m_Host = KMSMemory.Open(KMSMemory.Address);

        /// <summary>The security level whose key tree is in the server, -1 for none.</summary>
        public int BuiltLevel = -1;

        public void Dispose()
        {
            m_Host.Abort();
        }
    }

    /// <summary>
    /// xUnit gives every class marked Collection("KMS") the same KMSServerFixture instance and runs
    /// those classes' tests serially.
    /// </summary>
    [CollectionDefinition("KMS")]
    public class KMSCollection : ICollectionFixture<KMSServerFixture>
    {
    }

    [Collection("KMS")]
    public abstract class KMSJobs
    {
        // CSTClass is internal to KMS_Manager: its result codes as a caller sees them.
        const int AUTHENTICATION_FAILED = -3, LOAD_ERROR = -5, DELETE_FAILED = -12, INVALID_INDEX = -17, INVALID_SECURITY_LEVEL = -16;
        /// <summary>
        /// The tree is generated with this password, and admin index 0 authenticates with it.
        /// </summary>
        protected static readonly byte[] AdminPassword = Encoding.ASCII.GetBytes("admin-pass");
        readonly KMSServerFixture m_Server;

        protected KMSJobs(KMSServerFixture server)
        {
            m_Server = server;
        }

        /// <summary>
        /// The security level passed to InitKMS; each subclass fixes its own.
        /// </summary>
        protected abstract int Level { get; }

        static byte[] Bytes(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Generates the tree at Level and initialises the default key, checking along the way that
        /// a wrong password is refused. Recording BuiltLevel lets Admin skip this while the server
        /// already holds this level's tree.
        /// </summary>
        void BuildTree()
        {
            KMSinit init = new KMSinit();
            init.InitKMS(Level);
            Assert.Equal(0, init.GenerateKMS(AdminPassword));
            Assert.Equal(AUTHENTICATION_FAILED, init.InitDefaultKey(Bytes("wrong")));
            Assert.Equal(0, init.InitDefaultKey(AdminPassword));
            m_Server.BuiltLevel = Level;
        }

        /// <summary>
        /// Returns an admin already authenticated at the given index. The tree is built first when
        /// the server holds another level's tree or none, as when the level-10 class starts after
        /// the level-0 class has run.
        /// </summary>
        KMSMAdmin Admin(int index, byte[] password)
        {
            if (m_Server.BuiltLevel != Level)
            {
                BuildTree();
            }
            KMSMAdmin admin = new KMSMAdmin();
            admin.KMSMAdminInit(index);
            Assert.Equal(0, admin.AuthenticateAdmin(password));
            return admin;
        }

        [Fact]
        public void GenerateKMSAndInitDefaultKeyBuildTheTree()
        {
            KMSinit init = new KMSinit();
            init.InitKMS(5);
            // GenerateKMS refuses level 5 while it accepts 0 and 10, and a refused level leaves
            // BuiltLevel unchanged.
            Assert.Equal(INVALID_SECURITY_LEVEL, init.GenerateKMS(AdminPassword));
            BuildTree();

            // A fresh KMSinit on an existing tree initialises the default key again with the same
            // password, without generating the tree a second time.
            KMSinit later = new KMSinit();
            later.InitKMS(Level);
            Assert.Equal(0, later.InitDefaultKey(AdminPassword));
        }

        [Fact]
        public void AdminAuthenticatesOnlyWithItsPassword()
        {
            KMSMAdmin admin = new KMSMAdmin();
            // The call to Admin makes sure the tree exists first. After Clear, an admin that was
            // only initialised and never authenticated gets AUTHENTICATION_FAILED both for reads
            // and for adding users.
            Admin(0, AdminPassword).Clear();
            admin.KMSMAdminInit(0);
            byte[] data = new byte[4];
            Assert.Equal(AUTHENTICATION_FAILED, admin.ReadData(data_type.MIFARE_A, 0, ref data));
            Assert.Equal(AUTHENTICATION_FAILED, admin.AddNewUser(Bytes("user"), 3));
            Assert.True(admin.AuthenticateAdmin(Bytes("wrong")) < 0);
        }

        [Fact]
        public void ModifiedAdminPasswordReplacesTheOld()
        {
            KMSMAdmin admin = Admin(0, AdminPassword);
            Assert.Equal(0, admin.AddNewAdmin(Bytes("second-old"), 2));
            KMSMAdmin second = Admin(2, Bytes("second-old"));
            Assert.Equal(0, second.ModifyPasswordAdmin(Bytes("second-new")));
            // Fresh objects show that the change is kept in the server: the new password
            // authenticates and the old one is refused.
            Admin(2, Bytes("second-new"));
            KMSMAdmin stale = new KMSMAdmin();
            stale.KMSMAdminInit(2);
            Assert.True(stale.AuthenticateAdmin(Bytes("second-old")) < 0);
            Assert.Equal(0, admin.DeleteAdmin(2));
        }

        [Fact]
        public void UsersAndAdminsAreAddedAndDeleted()
        {
            KMSMAdmin admin = Admin(0, AdminPassword);
            Assert.Equal(0, admin.AddNewUser(Bytes("user-4"), 4));
            Assert.Equal(0, admin.DeleteUser(4));
            // Deleting the same index a second time reports DELETE_FAILED.
            Assert.Equal(DELETE_FAILED, admin.DeleteUser(4));
            // User index 0 and admin index 101 fall outside the accepted ranges and give
            // INVALID_INDEX.
            Assert.Equal(INVALID_INDEX, admin.AddNewUser(Bytes("user"), 0));
            Assert.Equal(INVALID_INDEX, admin.AddNewAdmin(Bytes("admin"), 101));

            Assert.Equal(0, admin.AddNewAdmin(Bytes("admin-5"), 5));
            Admin(5, Bytes("admin-5"));
            Assert.Equal(0, admin.DeleteAdmin(5));
            Assert.Equal(DELETE_FAILED, admin.DeleteAdmin(5));
            // Admin index 0, the one the tree is built with, can't be deleted and also gives
            // INVALID_INDEX.
            Assert.Equal(INVALID_INDEX, admin.DeleteAdmin(0));
        }

        [Fact]
        public void WrittenDataIsReadBack()
        {
            KMSMAdmin admin = Admin(0, AdminPassword);
            foreach (data_type type in new[] { data_type.DESF_AES_CARD_DEFAULT, data_type.DESF_DES3_CARD_DEFAULT, data_type.PAYSAGE_KEY })
            {
                byte[] written = Bytes("key of " + type);
                Assert.Equal(0, admin.WriteOrModifyData(type, 0, written));
                // The read buffer has the written value's length, and ReadData fills it through
                // ref.
                byte[] read = new byte[written.Length];
                Assert.Equal(0, admin.ReadData(type, 0, ref read));
                Assert.Equal(written, read);
            }
            byte[] never = new byte[4];
            // No test writes DESF_AES_APPLI_OLD, so reading it fails with LOAD_ERROR.
            Assert.Equal(LOAD_ERROR, admin.ReadData(data_type.DESF_AES_APPLI_OLD, 0, ref never));
        }

        [Fact]
        public void UserReadsWhatTheAdminWroteAndChangesItsPassword()
        {
            KMSMAdmin admin = Admin(0, AdminPassword);
            Assert.Equal(0, admin.AddNewUser(Bytes("user-old"), 6));
            byte[] written = Bytes("user visible key");
            // The admin writes at index 0, and the user reads it back through its own session.
            Assert.Equal(0, admin.WriteOrModifyData(data_type.MIFARE_B, 0, written));

            KMSMUser user = new KMSMUser();
            user.KMSMUserInit(6);
            Assert.True(user.AuthenticateUser(Bytes("wrong")) < 0);
            Assert.Equal(0, user.AuthenticateUser(Bytes("user-old")));
            byte[] read = new byte[written.Length];
            Assert.Equal(0, user.ReadData(data_type.MIFARE_B, 0, ref read));
            Assert.Equal(written, read);
            Assert.Equal(0, user.ModifyPasswordUser(Bytes("user-new")));

            // A new KMSMUser at index 6 shows that the changed password is stored: the old one is
            // refused and the new one accepted.
            KMSMUser again = new KMSMUser();
            again.KMSMUserInit(6);
            Assert.True(again.AuthenticateUser(Bytes("user-old")) < 0);
            Assert.Equal(0, again.AuthenticateUser(Bytes("user-new")));
            Assert.Equal(0, admin.DeleteUser(6));
        }
    }

    /// <summary>
    /// Each subclass runs every inherited test, and xUnit passes the collection's fixture to its
    /// constructor.
    /// </summary>
    public class KMSJobsAtLevel0 : KMSJobs
    {
        public KMSJobsAtLevel0(KMSServerFixture server) : base(server) { }

        protected override int Level { get { return 0; } }
    }

    public class KMSJobsAtLevel10 : KMSJobs
    {
        public KMSJobsAtLevel10(KMSServerFixture server) : base(server) { }

        protected override int Level { get { return 10; } }
    }

    [Collection("KMS")]
    public class KMSClientTests
    {
        [Fact]
        public void GeneratedClientWritesAndReadsBack()
        {
            // The generated client connects without security, matching the server's NetTcpBinding
            // with SecurityMode.None.
            TestKMS.KMSServerMgrRef.KMSClient client = new TestKMS.KMSServerMgrRef.KMSClient(
                new NetTcpBinding(SecurityMode.None), new EndpointAddress(KMSMemory.Address));
            byte[] value = { 7, 8, 9 };
            Assert.Equal(0, client.Write(99000001, 1, value));
            byte[] read = new byte[0];
            Assert.Equal(0, client.Read(99000001, 1, ref read));
            Assert.Equal(value, read);
            // An object that was never written is not in the server's working memory, so Read
            // returns a negative code.
            Assert.True(client.Read(99000002, 1, ref read) < 0);
        }

        [Fact]
        public void DisposedServiceClientClosesItsChannel()
        {
            // KMSdll connects to KMSMemory.Address by itself; after Dispose, further calls throw
            // ObjectDisposedException or a subclass of it.
            KMS_Service.KMSdll kms = new KMS_Service.KMSdll();
            Assert.Equal(0, kms.Write(99000003, KMS_Service.InfoType.DATA, new byte[] { 1 }));
            kms.Dispose();
            Assert.ThrowsAny<ObjectDisposedException>(() => kms.Write(99000003, KMS_Service.InfoType.DATA, new byte[] { 2 }));
        }
    }
}
