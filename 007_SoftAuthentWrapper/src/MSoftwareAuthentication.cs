/*
 * Wraps a native authentication object behind a managed IDisposable class. The constructor places
 * the native object in unmanaged memory and keeps its pointer. Each public method forwards to a
 * static native entry point, passing that pointer as the instance, so it must not be called after
 * disposal.
 */
using System;
using System.Runtime.InteropServices;

namespace SoftAuthentWrapper
{
    // <summary>MT_ALGOTYPE enumeration</summary>
    public enum MT_ALGOTYPE
    {
        DES = 0,
        TDES = 1,
        TDES_CMAC = 2,
        AES = 3,
    };

    // <summary>MT_MASKTYPE enumeration</summary>
    public enum MT_MASKTYPE
    {
        NO_MASK = 0,
        XOR_MASK = 1,
    };

    // <summary>MSoftwareAuthentication class</summary>
    unsafe public partial class MSoftwareAuthentication:IDisposable
    {
        public CSoftwareAuthentication* m_CSoftwareAuthentication;

        public MSoftwareAuthentication()
        {
            m_CSoftwareAuthentication = null;
            // A raw 144-byte unmanaged block is allocated first, and the native object is then
            // built inside it.
            CSoftwareAuthentication* SoftAuthentApi = (CSoftwareAuthentication*)Marshal.AllocHGlobal(144);
            if (SoftAuthentApi != null)
            {
                try
                {
                    // The pointer returned by Construct is the one kept in the field.
                    SoftAuthentApi = CSoftwareAuthentication.Construct(SoftAuthentApi);
                }
                catch
                {
                    // Freeing the block before rethrowing keeps a failed construction from leaking
                    // unmanaged memory.
                    Marshal.FreeHGlobal((IntPtr)SoftAuthentApi);
                    throw;
                }
            }
            m_CSoftwareAuthentication = SoftAuthentApi;
        }

        public void StepChallenge(Int32 i_Step)
        {
            CSoftwareAuthentication.StepChallenge(m_CSoftwareAuthentication,i_Step);
        }

        public bool GetExternalAuthenticationStatus()
        {
            return CSoftwareAuthentication.GetExternalAuthenticationStatus(m_CSoftwareAuthentication);
        }

        public void UnsetExternalAuthenticationStatus()
        {
            CSoftwareAuthentication.UnsetExternalAuthenticationStatus(m_CSoftwareAuthentication);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose, finalization is suppressed so a finalizer does not run
            // the cleanup a second time.
            GC.SuppressFinalize(this);
        }
    }
}
