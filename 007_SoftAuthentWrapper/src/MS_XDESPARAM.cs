/*
 * Holds the buffers for an IV, a masked key and a mask value, plus a mask flag; the constructor
 * allocates them zero-filled at 8, 16 and 16 bytes.
 */
using System;

namespace SoftAuthentWrapper
{
    // <summary>MS_XDESPARAM structure</summary>
    public class MS_XDESPARAM
    {
        public byte[] m_hIV;
        public const Int32 MC_MAX_IV_SIZE = 8;

        public byte[] m_hMaskedKey;
        public const Int32 MC_MAX_KEY_SIZE = 16;

        public byte[] m_hMaskValue;
        public bool m_MaskType;

        public MS_XDESPARAM()
        {
            m_hIV = new byte[MS_XDESPARAM.MC_MAX_IV_SIZE];
            m_hMaskedKey = new byte[MS_XDESPARAM.MC_MAX_KEY_SIZE];
            m_hMaskValue = new byte[MS_XDESPARAM.MC_MAX_KEY_SIZE];
        }


    }
}
