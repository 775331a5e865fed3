// Uses the ValsaRen driver through IEnrollmentDevice, as a program that loads the driver would.
using System;
using Ralsalio.RalsalioAcquisition;

class Program
{
    /// <summary>
    /// Runs one call and prints "done" or the exception's type and message, so a failing call does
    /// not stop the calls after it.
    /// </summary>
    static void Show(string call, Action action)
    {
        try
        {
            action();
            Console.WriteLine(call + ": done");
        }
        catch (Exception e)
        {
            Console.WriteLine(call + ": " + e.GetType().Name + " " + e.Message);
        }
    }

    static void Main()
    {
        IEnrollmentDevice device = new Ralsalio.ValsaRen.ValsaRenDevice();
        // The connection string names a TCP terminal by IP address and port.
        Show("SetActiveDevice", () => device.SetActiveDevice("TCP;IP_Address=127.0.0.1;Port=11010"));
        // These getters are outside Show, so an exception from any of them ends the program.
        Console.WriteLine("GetActiveDevice: " + device.GetActiveDevice());
        Show("SetTimeout(20)", () => device.SetTimeout(20));
        Console.WriteLine("GetTimeout: " + device.GetTimeout());
        Console.WriteLine("GetConsolidation: " + device.GetConsolidation());
        Console.WriteLine("GetTemplateFormat: " + device.GetTemplateFormat());
        Console.WriteLine("GetCoderAlgorithm: " + device.GetCoderAlgorithm());
        Console.WriteLine("GetConnectedDevices: " + device.GetConnectedDevices().Length + " listed");
        // If Template is null, the NullReferenceException is caught by Show and printed like any
        // other failure.
        Show("Enroll", () => Console.WriteLine("template of " + device.Enroll().Template.Length + " bytes"));
        Show("CaptureVerify", () => Console.WriteLine("score " + device.CaptureVerify(new byte[] { 1, 2, 3 }).AuthenticationScore));
    }
}
