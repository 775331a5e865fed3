using System;
using System.Runtime.InteropServices;

namespace SoftAuthentWrapper
{
    unsafe public partial class MSoftwareAuthentication
    {
        ~MSoftwareAuthentication()
        {
            Dispose(false);
        }

        /// <summary>
        /// Cleans up the native object and frees its 144-byte block, once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_CSoftwareAuthentication != null)
            {
                CSoftwareAuthentication.Destruct(m_CSoftwareAuthentication);
                Marshal.FreeHGlobal((IntPtr)m_CSoftwareAuthentication);
                m_CSoftwareAuthentication = null;
            }
        }
    }
}
