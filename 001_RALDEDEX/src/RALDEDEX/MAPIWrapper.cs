using System;
using System.Runtime.InteropServices;  // needed for impirting DLL functions
using System.Diagnostics;              // needed for error messages

namespace RALDEDEX
{
    public class MAPIWrapper : IDisposable
    {
        private void MAPIUninitialize()
        {
            Module1.MAPIUninitialize();
        }

        public unsafe MAPIWrapper()
        {
            Module1.MAPIInitialize(0);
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
