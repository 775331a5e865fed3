// Stand-in for the native software-authentication object that MSoftwareAuthentication drives through a
// pointer into a 144-byte block: a two-step challenge that sets the external-authentication status.
// See shared/standins.md and the README.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 144)]
public unsafe struct CSoftwareAuthentication
{
    int m_LastStep;
    int m_ExternalAuthenticated;

    /// <summary>Initialises the block in place and returns it.</summary>
    public static CSoftwareAuthentication* Construct(CSoftwareAuthentication* self)
    {
        *self = new CSoftwareAuthentication();
        return self;
    }

    /// <summary>Step 1 starts a challenge; step 2 right after it authenticates; anything else clears.</summary>
    public static void StepChallenge(CSoftwareAuthentication* self, int step)
    {
        self->m_ExternalAuthenticated = step == 2 && self->m_LastStep == 1 ? 1 : 0;
        self->m_LastStep = step;
    }

    public static bool GetExternalAuthenticationStatus(CSoftwareAuthentication* self)
    {
        return self->m_ExternalAuthenticated != 0;
    }

    public static void UnsetExternalAuthenticationStatus(CSoftwareAuthentication* self)
    {
        self->m_ExternalAuthenticated = 0;
    }

    /// <summary>Clears the block before its memory is freed.</summary>
    public static void Destruct(CSoftwareAuthentication* self)
    {
        *self = new CSoftwareAuthentication();
    }
}
