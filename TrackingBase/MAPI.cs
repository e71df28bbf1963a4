using System;
using System.Runtime.InteropServices;

namespace ValdaBex
{
    class MAPI
    {
        const string IID_IMAPISession =        "00020300-0000-0000-C000-000000000046";
        const string IID_IMAPIProp =        "00020303-0000-0000-C000-000000000046";
        const string IID_IMAPITable =        "00020301-0000-0000-C000-000000000046";
        const string IID_IMAPIMsgStore =        "00020306-0000-0000-C000-000000000046";
        const string IID_IMAPIFolder =        "0002030C-0000-0000-C000-000000000046";
        const string IID_IMAPISpoolerService =        "0002031E-0000-0000-C000-000000000046";
        const string IID_IMAPIStatus =        "0002031E-0000-0000-C000-000000000046";
        const string IID_IMessage =        "00020307-0000-0000-C000-000000000046";
        const string IID_IAddrBook =        "00020309-0000-0000-C000-000000000046";
        const string IID_IProfSect =        "00020304-0000-0000-C000-000000000046";
        const string IID_IMAPIContainer =        "0002030B-0000-0000-C000-000000000046";
        const string IID_IABContainer =        "0002030D-0000-0000-C000-000000000046";
        const string IID_IMsgServiceAdmin =        "0002031D-0000-0000-C000-000000000046";
        const string IID_IProfAdmin =        "0002031C-0000-0000-C000-000000000046";
        const string IID_IMailUser =        "0002030A-0000-0000-C000-000000000046";
        const string IID_IDistList =        "0002030E-0000-0000-C000-000000000046";
        const string IID_IAttachment =        "00020308-0000-0000-C000-000000000046";
        const string IID_IMAPIControl =        "0002031B-0000-0000-C000-000000000046";
        const string IID_IMAPILogonRemote =        "00020346-0000-0000-C000-000000000046";
        const string IID_IMAPIForm =        "00020327-0000-0000-C000-000000000046";

        public const uint PR_TRANSPORT_MESSAGE_HEADERS = 0x007D001E;
        public const uint PR_BODY = 0x1000001E;
        public const uint PR_BODY_HTML = 0x1013001E;
        public const uint PR_HTML = 0x10130102;
        public const uint PR_DISPLAY_NAME = 0x3001001E;
        public const uint PR_SUBJECT = 0x0037001E;
        public const uint PR_EMAIL_ADDRESS = 0x3003001E;
        public const uint PR_SMTP_ADDRESS = 0x39FE001E;
        public const uint PR_ADDRTYPE = 0x3002001E;
        public const uint PR_ATTACH_SIZE = 0x0E200003;
        public const uint PR_EMS_AB_PROXY_ADDRESSES = 0x800F101E;
        public const uint PR_INTERNET_CPID = 0x3FDE0003;

        const Int32 S_OK = 0;

        public struct LPArray
        {
            public UInt32 cValues;
            public IntPtr ObjectPtr;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SPropValue
        {
            public UInt32 ulPropTag;
            public UInt32 dwAlignPad;
            public IntPtr Value;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SPropValue2
        {
            public UInt32 ulPropTag;
            public UInt32 dwAlignPad;
            public LPArray Array;
        }

        [DllImport("MAPI32.DLL", EntryPoint = "HrGetOneProp@12", CharSet = CharSet.Ansi)]
        public static extern void HrGetOneProp(IntPtr pmp, UInt32 ulPropTag, out IntPtr ppProp);
        [DllImport("MAPI32.DLL", EntryPoint = "MAPIFreeBuffer@4", CharSet = CharSet.Ansi)]
        public static extern void MAPIFreeBuffer(IntPtr lpBuffer);
        [DllImport("MAPI32.DLL", EntryPoint = "HrSetOneProp@8", CharSet = CharSet.Ansi)]
        static extern void HrSetOneProp(IntPtr pmp, IntPtr pprop);

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi, SetLastError = false)]
        static extern Int32 MAPIInitialize(IntPtr lpMapiInit);

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        static extern void MAPIUninitialize();

        public static string GetMAPIPropertyString(object oMAPIObject, uint uiPropertyTag)
        {
            string sProperty = null;

            GetMAPIPropertyByPtr(oMAPIObject, uiPropertyTag,
                f =>
                {
                    sProperty = Marshal.PtrToStringAnsi(f);
                });

            return sProperty;
        }

        public static Int32 GetMAPIPropertyInt32(object oMAPIObject, uint uiPropertyTag)
        {
            Int32 ret=0;
            GetMAPIPropertyByPtr(oMAPIObject, uiPropertyTag,
                f =>
                {
                    ret=f.ToInt32();
                });
            return ret;
        }

        public static void GetMAPIPropertyByPtr(object oMAPIObject, uint uiPropertyTag, Action<IntPtr> action)
        {
            if (oMAPIObject == null)
                return;

            IntPtr pv = IntPtr.Zero;
            IntPtr pUnk = IntPtr.Zero;
            IntPtr pImapiProp = IntPtr.Zero;
            try
            {
                MAPIInitialize(IntPtr.Zero);

                pUnk = Marshal.GetIUnknownForObject(oMAPIObject);
                Guid id = new Guid(IID_IMAPIProp);
                int hr = Marshal.QueryInterface(pUnk, ref id, out pImapiProp);
                if (hr != S_OK)
                    return;

                try
                {
                    HrGetOneProp(pImapiProp, uiPropertyTag, out pv);
                    if (pv == IntPtr.Zero)
                        return;

                    var sPropValue = (SPropValue)Marshal.PtrToStructure(pv, typeof(SPropValue));

                    action(sPropValue.Value);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (pv != IntPtr.Zero)
                    MAPIFreeBuffer(pv);
                if (pImapiProp != IntPtr.Zero)
                    Marshal.Release(pImapiProp);
                if (pUnk != IntPtr.Zero)
                    Marshal.Release(pUnk);

                MAPIUninitialize();
            }
        }

        public static byte[] GetMAPIByteArray(object oMAPIObject, uint uiPropertyTag)
        {
            byte[] result = null;

            GetMAPIPropertiesByArray(oMAPIObject, uiPropertyTag,
                array =>
                {
                    UInt32 iCnt = array.cValues;
                    result = new byte[iCnt];
                    Marshal.Copy(array.ObjectPtr, result, 0, (Int32)iCnt);
                });
            return result;
        }

        public static string[] GetMAPIProperties(object oMAPIObject, uint uiPropertyTag)
        {
            string[] properties = null;

            GetMAPIPropertiesByArray(oMAPIObject, uiPropertyTag,
                array =>
                {
                    uint iCnt = array.cValues;
                    properties = new string[iCnt];
                    for (int i = 0; i < iCnt; i++)
                    {
                        IntPtr p = Marshal.ReadIntPtr(array.ObjectPtr, IntPtr.Size * i);
                        properties[i] = Marshal.PtrToStringAnsi(p);
                    }
                });

            return properties;
        }

        public static void SetMAPIProperty(object oMAPIObject, uint uiPropertyTag, byte[] value)
        {
            IntPtr pUnk = IntPtr.Zero;
            IntPtr pImapiProp = IntPtr.Zero;
            try
            {
                MAPIInitialize(IntPtr.Zero);

                pUnk = Marshal.GetIUnknownForObject(oMAPIObject);
                Guid id = new Guid(IID_IMAPIProp);
                int hr = Marshal.QueryInterface(pUnk, ref id, out pImapiProp);
                if (hr != S_OK)
                {
                    Logger.Log("error", "Failed to get IMAPIProperty");
                    return;
                }

                try
                {
                    SPropValue2 pv = new SPropValue2();
                    pv.ulPropTag = uiPropertyTag;
                    pv.Array.cValues = (uint)value.Length;

                    IntPtr ptrPropValue = IntPtr.Zero;
                    IntPtr ptrData = IntPtr.Zero;
                    try
                    {
                        ptrPropValue = Marshal.AllocHGlobal(IntPtr.Size * 4);
                        ptrData = Marshal.AllocHGlobal(value.Length);
                        Marshal.Copy(value, 0, ptrData, value.Length);
                        pv.Array.ObjectPtr = ptrData;
                        Marshal.StructureToPtr(pv, ptrPropValue, false);
                        HrSetOneProp(pImapiProp, ptrPropValue);

                        using (var wrapper = new RALDEDEX.MAPIWrapper())
                        {
                            wrapper.SaveMessage(oMAPIObject);
                        }
                    }
                    finally
                    {
                        if (ptrPropValue != IntPtr.Zero)
                            Marshal.FreeHGlobal(ptrPropValue);

                        if (ptrData != IntPtr.Zero)
                            Marshal.FreeHGlobal(ptrData);
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log("error", "Query Failed!! [ " +
                        uiPropertyTag.ToString() + " ] Ex [ " + ex + " ]");
                }
            }
            finally
            {
                if (pImapiProp != IntPtr.Zero)
                    Marshal.Release(pImapiProp);
                if (pUnk != IntPtr.Zero)
                    Marshal.Release(pUnk);

                MAPIUninitialize();
            }
        }

        private static void GetMAPIPropertiesByArray(object oMAPIObject, uint uiPropertyTag, Action<LPArray> doAction)
        {
            if (oMAPIObject == null)
                return;

            IntPtr pv = IntPtr.Zero;
            IntPtr pUnk = IntPtr.Zero;
            IntPtr pImapiProp = IntPtr.Zero;
            try
            {
                MAPIInitialize(IntPtr.Zero);

                pUnk = Marshal.GetIUnknownForObject(oMAPIObject);
                Guid id = new Guid(IID_IMAPIProp);
                int hr = Marshal.QueryInterface(pUnk, ref id, out pImapiProp);
                if (hr != S_OK)
                    return;

                try
                {
                    HrGetOneProp(pImapiProp, uiPropertyTag, out pv);
                    if (pv == IntPtr.Zero)
                        return;

                    var sPropValue2 = (SPropValue2)Marshal.PtrToStructure(pv, typeof(SPropValue2));

                    doAction(sPropValue2.Array);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (pv != IntPtr.Zero)
                    MAPIFreeBuffer(pv);
                if (pImapiProp != IntPtr.Zero)
                    Marshal.Release(pImapiProp);
                if (pUnk != IntPtr.Zero)
                    Marshal.Release(pUnk);

                MAPIUninitialize();
            }
        }
    }
}
