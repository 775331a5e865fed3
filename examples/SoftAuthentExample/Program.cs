// Runs the two-step challenge of the software-authentication wrapper and prints the status after each call.
using System;
using SoftAuthentWrapper;

class Program
{
    static void Main()
    {
        // The using block disposes the wrapper when it ends.
        using (MSoftwareAuthentication authentication = new MSoftwareAuthentication())
        {
            authentication.StepChallenge(1);
            Console.WriteLine("StepChallenge(1): " + authentication.GetExternalAuthenticationStatus());
            authentication.StepChallenge(2);
            Console.WriteLine("StepChallenge(2): " + authentication.GetExternalAuthenticationStatus());
            authentication.UnsetExternalAuthenticationStatus();
            Console.WriteLine("UnsetExternalAuthenticationStatus: " + authentication.GetExternalAuthenticationStatus());
            // Step 2 runs again after the status was unset, with no step 1 before it, to print
            // what an out-of-order step leaves.
            authentication.StepChallenge(2);
            Console.WriteLine("StepChallenge(2) out of order: " + authentication.GetExternalAuthenticationStatus());
        }
    }
}
