/*
 * Brackets MAPI use: the constructor initializes the MAPI subsystem and disposal uninitializes it,
 * so MAPI calls belong inside one instance's lifetime. SaveMessage commits a COM message's changes
 * through its native interface.
 */
using System;
using System.Runtime.InteropServices;  // needed for importing DLL functions
using System.Diagnostics;              // needed for error messages

namespace RALDEDEX
{
    public class MAPIWrapper : IDisposable
    {
        private void MAPIUninitialize()
        {
            MAPI32.MAPIUninitialize();
        }

        public unsafe MAPIWrapper()
        {
            MAPI32.MAPIInitialize(0);
        }

        // saves the changes of a message (its MAPIOBJECT)
        public unsafe void SaveMessage(object message)
        {
            IntPtr pUnknown = Marshal.GetIUnknownForObject(message);
            try
            {
                Guid iid = MAPI32.IID_IMessage;
                // A zero result (S_OK) means the object exposes IMessage; otherwise nothing is
                // saved and no error is raised. Slot 4 of the vtable follows the three IUnknown
                // methods and GetLastError.
                if (Marshal.QueryInterface(pUnknown, ref iid, out IntPtr pMessage) == 0)
                {
                    // IMessage::SaveChanges
                    MAPI32.Check(((delegate* unmanaged[Stdcall]<IntPtr, uint, int>)(*(void***)pMessage)[4])(pMessage, MAPI32.KEEP_OPEN_READWRITE));
                    // Releases only the reference QueryInterface added; the finally block releases
                    // pUnknown.
                    Marshal.Release(pMessage);
                }
            }
            finally
            {
                Marshal.Release(pUnknown);
            }
        }

        protected virtual void Dispose(bool dispose_all)
        {
            if (dispose_all != false)
            {
                MAPIUninitialize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
