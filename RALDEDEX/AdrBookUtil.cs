using System;
using System.Runtime.InteropServices;  // needed for importing DLL functions
using System.Diagnostics;              // needed for error messages

/* The AdrBookUtil (Address BooK Util) class provides MAPI access to 
 * Outlook's Address Book file (*.pst).  The functions and objects within
 * this class should mirror those used in the sample project to be found at:
 * http://support.microsoft.com/kb/287942*/

namespace RALDEDEX
{
    public partial class AdrBookUtil: IDisposable
    {
        private unsafe IUnknown    * pSessionUnknown;
        private unsafe IMAPISession* pSession;
        private unsafe IAddrBook   * pAdrBook;

        protected virtual void Dispose(bool dispose_all)
        {
            if (dispose_all != false)
            {
                AdrBookCleanup();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
