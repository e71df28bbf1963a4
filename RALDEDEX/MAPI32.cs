using System;
using System.Runtime.InteropServices;  // needed for importing DLL functions

namespace RALDEDEX
{
    // MAPI32.DLL's functions and the MAPI definitions that the address book code uses
    static unsafe class MAPI32
    {
        public const uint PR_DISPLAY_NAME = 0x3001001E;
        public const uint PR_ENTRYID = 0x0FFF0102;
        public const uint PR_SMTP_ADDRESS = 0x39FE001E;
        public const uint KEEP_OPEN_READWRITE = 0x00000002;

        public static readonly Guid IID_IMAPISession = new Guid("00020300-0000-0000-C000-000000000046");
        public static readonly Guid IID_IMessage = new Guid("00020307-0000-0000-C000-000000000046");
        public static readonly Guid IID_IDistList = new Guid("0002030E-0000-0000-C000-000000000046");

        [DllImport("MAPI32.DLL")]
        public static extern int MAPIInitialize(int lpMapiInit);
        [DllImport("MAPI32.DLL")]
        public static extern void MAPIUninitialize();
        [DllImport("MAPI32.DLL", EntryPoint = "HrGetOneProp@12")]
        public static extern int HrGetOneProp(void* lpMapiProp, uint ulPropTag, SPropValue** lppProp);
        [DllImport("MAPI32.DLL", EntryPoint = "MAPIFreeBuffer@4")]
        public static extern uint MAPIFreeBuffer(void* lpBuffer);
        [DllImport("MAPI32.DLL", EntryPoint = "FreeProws@4")]
        public static extern void FreeProws(SRowSet* lpRows);

        public static void Check(int hr)
        {
            if (hr < 0)
                Marshal.ThrowExceptionForHR(hr);
        }

        // IUnknown::Release, slot 2 of every interface
        public static void Release(void* pInterface)
        {
            if (pInterface != null)
                ((delegate* unmanaged[Stdcall]<void*, uint>)(*(void***)pInterface)[2])(pInterface);
        }
    }

    // MAPI's interfaces, called through their vtables
    public unsafe struct IUnknown { public void** lpVtbl; }
    public unsafe struct IMAPISession { public void** lpVtbl; }
    public unsafe struct IAddrBook { public void** lpVtbl; }
    public unsafe struct IDistList { public void** lpVtbl; }
    public unsafe struct IMAPITable { public void** lpVtbl; }

    public unsafe struct SBinary { public uint cb; public byte* lpb; }
    // Value stands for the union: a string is its first pointer, a binary the whole SBinary
    public struct SPropValue { public uint ulPropTag; public uint dwAlignPad; public SBinary Value; }
    public unsafe struct SRow { public uint ulAdrEntryPad; public uint cValues; public SPropValue* lpProps; }
    public struct SRowSet { public uint cRows; public SRow aRow; }
}
