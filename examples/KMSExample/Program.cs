// Runs the key-management jobs in order against the KMS server (start stubs/KMSServer first).
using System;
using KMS_Manager;

class Program
{
    static void Main(string[] args)
    {
        // The level comes from the first argument, or 0 when there is none; a non-numeric argument
        // makes int.Parse throw before any server call.
        int level = args.Length > 0 ? int.Parse(args[0]) : 0;
        byte[] admin = System.Text.Encoding.ASCII.GetBytes("admin-pass");
        byte[] user = System.Text.Encoding.ASCII.GetBytes("user-pass");

        KMSinit init = new KMSinit();
        init.InitKMS(level);
        Console.WriteLine("1 GenerateKMS(level " + level + "): " + init.GenerateKMS(admin));
        // Results are printed, not checked, so every later step runs whatever the earlier ones
        // returned.
        Console.WriteLine("2 InitDefaultKey: " + init.InitDefaultKey(admin));

        KMSMAdmin kmsAdmin = new KMSMAdmin();
        kmsAdmin.KMSMAdminInit(0);
        Console.WriteLine("3 AuthenticateAdmin: " + kmsAdmin.AuthenticateAdmin(admin));
        byte[] newAdmin = System.Text.Encoding.ASCII.GetBytes("admin-pass-2");
        Console.WriteLine("4 ModifyPasswordAdmin: " + kmsAdmin.ModifyPasswordAdmin(newAdmin));
        Console.WriteLine("5 AddNewUser(1): " + kmsAdmin.AddNewUser(user, 1));
        // admin still holds the first password, not the one set in step 4.
        Console.WriteLine("5 AddNewAdmin(1): " + kmsAdmin.AddNewAdmin(admin, 1));
        Console.WriteLine("5 DeleteAdmin(1): " + kmsAdmin.DeleteAdmin(1));
        byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
        Console.WriteLine("6 WriteOrModifyData(DESF_AES_CARD_DEFAULT): " + kmsAdmin.WriteOrModifyData(data_type.DESF_AES_CARD_DEFAULT, 0, key));
        byte[] read = new byte[16];
        // The buffer is 16 bytes, the size of the key written above; if that key comes back, it
        // prints as 01-02-03-...-10.
        Console.WriteLine("6 ReadData: " + kmsAdmin.ReadData(data_type.DESF_AES_CARD_DEFAULT, 0, ref read) + " " + BitConverter.ToString(read));
        kmsAdmin.Clear();

        KMSMUser kmsUser = new KMSMUser();
        // Number 1 is the one given to AddNewUser with this password in step 5.
        kmsUser.KMSMUserInit(1);
        Console.WriteLine("7 AuthenticateUser: " + kmsUser.AuthenticateUser(user));
        // A fresh buffer, so the printed bytes come only from this read and not from the admin's.
        read = new byte[16];
        Console.WriteLine("7 ReadData: " + kmsUser.ReadData(data_type.DESF_AES_CARD_DEFAULT, 0, ref read) + " " + BitConverter.ToString(read));
        Console.WriteLine("7 ModifyPasswordUser: " + kmsUser.ModifyPasswordUser(System.Text.Encoding.ASCII.GetBytes("user-pass-2")));
        kmsUser.Clear();
    }
}
