// Stand-in for the MAPI objects behind Outlook's MAPIOBJECT properties (Outlook and Exchange are not to be had here):
// managed objects that hand MAPI's COM interfaces (MAPI's IIDs, vtable order) to native callers through Mono's
// COM callable wrappers. Slots that nothing calls are placeholders; buffers come from the stand-in libMAPI32.so.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace MAPIStub
{
    [ComVisible(true), Guid("00020303-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPIProp
    {
        void GetLastError(); void SaveChanges(uint flags); void GetProps(IntPtr tags, uint flags, out uint count, out IntPtr props);
        void GetPropList(); void OpenProperty(); void SetProps(uint count, IntPtr props, IntPtr problems);
        void DeleteProps(); void CopyTo(); void CopyProps(); void GetNamesFromIDs(); void GetIDsFromNames();
    }

    [ComVisible(true), Guid("00020307-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMessage { void GetLastError(); void SaveChanges(uint flags); }

    [ComVisible(true), Guid("0002030E-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDistList
    {
        void GetLastError(); void SaveChanges(uint flags); void GetProps(IntPtr tags, uint flags, out uint count, out IntPtr props);
        void GetPropList(); void OpenProperty(); void SetProps(uint count, IntPtr props, IntPtr problems);
        void DeleteProps(); void CopyTo(); void CopyProps(); void GetNamesFromIDs(); void GetIDsFromNames();
        void GetContentsTable(uint flags, out IntPtr table);
    }

    [ComVisible(true), Guid("00020309-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAddrBook
    {
        void GetLastError(); void SaveChanges(uint flags); void GetProps(IntPtr tags, uint flags, out uint count, out IntPtr props);
        void GetPropList(); void OpenProperty(); void SetProps(uint count, IntPtr props, IntPtr problems);
        void DeleteProps(); void CopyTo(); void CopyProps(); void GetNamesFromIDs(); void GetIDsFromNames();
        void OpenEntry(uint cbEntryID, IntPtr entryID, IntPtr iid, uint flags, out uint objType, out IntPtr unk);
    }

    [ComVisible(true), Guid("00020300-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPISession { void GetLastError(); void GetMsgStoresTable(); void OpenMsgStore(); void OpenAddressBook(IntPtr uiParam, IntPtr iid, uint flags, out IntPtr adrBook); }

    [ComVisible(true), Guid("00020301-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPITable
    {
        void GetLastError(); void Advise(); void Unadvise(); void GetStatus(); void SetColumns(); void QueryColumns(); void GetRowCount(); void SeekRow();
        void SeekRowApprox(); void QueryPosition(); void FindRow(); void Restrict(); void CreateBookmark(); void FreeBookmark(); void SortTable(); void QuerySortOrder();
        void QueryRows(int rowCount, uint flags, out IntPtr rows);
    }

    // A message, mail user or any other object with properties; every one has an entry ID that the address book opens.
    [ComVisible(true)]
    public class MapiProp : IMAPIProp, IMessage
    {
        public const uint PR_ENTRYID = 0x0FFF0102, PR_DISPLAY_NAME = 0x3001001E, PR_SMTP_ADDRESS = 0x39FE001E, PR_HTML = 0x10130102,
            PR_INTERNET_CPID = 0x3FDE0003, PR_EMS_AB_PROXY_ADDRESSES = 0x800F101E;
        const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F), SizeOfPropValue = 24;
        static readonly List<MapiProp> entries = new List<MapiProp>();
        public readonly Dictionary<uint, object> Props = new Dictionary<uint, object>();

        [DllImport("MAPI32")] static extern int MAPIAllocateBuffer(uint size, out IntPtr buffer);
        [DllImport("MAPI32")] static extern int MAPIAllocateMore(uint size, IntPtr link, out IntPtr buffer);

        public MapiProp()
        {
            lock (entries)
            {
                Props[PR_ENTRYID] = BitConverter.GetBytes(entries.Count);
                entries.Add(this);
            }
        }

        public static MapiProp Open(byte[] entryID) { lock (entries) return entries[BitConverter.ToInt32(entryID, 0)]; }

        internal static IntPtr Alloc(int size, IntPtr link)
        {
            IntPtr p;
            Marshal.ThrowExceptionForHR(link == IntPtr.Zero ? MAPIAllocateBuffer((uint)size, out p) : MAPIAllocateMore((uint)size, link, out p));
            return p;
        }

        static IntPtr Copy(byte[] data, IntPtr link)
        {
            IntPtr p = Alloc(data.Length, link);
            Marshal.Copy(data, 0, p, data.Length);
            return p;
        }

        static IntPtr CopyString(string s, IntPtr link) => Copy(Encoding.UTF8.GetBytes(s + "\0"), link);

        // An SPropValue array of these properties in one MAPI buffer: a missing one comes as PT_ERROR with MAPI_E_NOT_FOUND.
        internal IntPtr Values(uint[] tags)
        {
            IntPtr props = Alloc(SizeOfPropValue * tags.Length, IntPtr.Zero);
            for (int i = 0; i < tags.Length; i++)
            {
                IntPtr pv = props + SizeOfPropValue * i;
                Props.TryGetValue(tags[i], out object value);
                Marshal.WriteInt32(pv, (int)(value == null ? tags[i] & 0xFFFF0000 | 0xA : tags[i]));
                switch (value)
                {
                    case null: Marshal.WriteInt32(pv, 8, MAPI_E_NOT_FOUND); break;
                    case int n: Marshal.WriteInt32(pv, 8, n); break;
                    case string s: Marshal.WriteIntPtr(pv, 8, CopyString(s, props)); break;
                    case byte[] b:
                        Marshal.WriteInt32(pv, 8, b.Length);
                        Marshal.WriteIntPtr(pv, 16, Copy(b, props));
                        break;
                    case string[] a:
                        IntPtr array = Alloc(IntPtr.Size * a.Length, props);
                        for (int j = 0; j < a.Length; j++)
                            Marshal.WriteIntPtr(array, IntPtr.Size * j, CopyString(a[j], props));
                        Marshal.WriteInt32(pv, 8, a.Length);
                        Marshal.WriteIntPtr(pv, 16, array);
                        break;
                }
            }
            return props;
        }

        public void GetProps(IntPtr tags, uint flags, out uint count, out IntPtr props)
        {
            count = (uint)Marshal.ReadInt32(tags);
            var list = new uint[count];
            for (int i = 0; i < count; i++)
                list[i] = (uint)Marshal.ReadInt32(tags, 4 + 4 * i);
            props = Values(list);
        }

        public void SetProps(uint count, IntPtr props, IntPtr problems)
        {
            for (int i = 0; i < count; i++)
            {
                IntPtr pv = props + SizeOfPropValue * i;
                uint tag = (uint)Marshal.ReadInt32(pv);
                switch (tag & 0xFFFF)
                {
                    case 0x3: Props[tag] = Marshal.ReadInt32(pv, 8); break;
                    case 0x1E: Props[tag] = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(pv, 8)); break;
                    case 0x102:
                        var data = new byte[Marshal.ReadInt32(pv, 8)];
                        Marshal.Copy(Marshal.ReadIntPtr(pv, 16), data, 0, data.Length);
                        Props[tag] = data;
                        break;
                }
            }
        }

        // the stand-in keeps each property as it is set
        public void SaveChanges(uint flags) { }
        public void GetLastError() { }
        public void GetPropList() { }
        public void OpenProperty() { }
        public void DeleteProps() { }
        public void CopyTo() { }
        public void CopyProps() { }
        public void GetNamesFromIDs() { }
        public void GetIDsFromNames() { }
    }

    [ComVisible(true)]
    public class DistList : MapiProp, IDistList
    {
        public readonly List<MapiProp> Members = new List<MapiProp>();

        public void GetContentsTable(uint flags, out IntPtr table) => table = Marshal.GetComInterfaceForObject(new Table(Members), typeof(IMAPITable));
    }

    // A contents table: each row holds the member's display name and entry ID.
    [ComVisible(true)]
    public class Table : IMAPITable
    {
        readonly List<MapiProp> rows;
        int position;

        public Table(List<MapiProp> rows) { this.rows = rows; }

        public void QueryRows(int rowCount, uint flags, out IntPtr rowSet)
        {
            int count = Math.Min(rowCount, rows.Count - position);
            rowSet = MapiProp.Alloc(8 + 16 * count, IntPtr.Zero);
            Marshal.WriteInt32(rowSet, count);
            for (int i = 0; i < count; i++)
            {
                Marshal.WriteInt32(rowSet, 8 + 16 * i + 4, 2);
                Marshal.WriteIntPtr(rowSet, 8 + 16 * i + 8, rows[position++].Values(new[] { MapiProp.PR_DISPLAY_NAME, MapiProp.PR_ENTRYID }));
            }
        }

        public void GetLastError() { }
        public void Advise() { }
        public void Unadvise() { }
        public void GetStatus() { }
        public void SetColumns() { }
        public void QueryColumns() { }
        public void GetRowCount() { }
        public void SeekRow() { }
        public void SeekRowApprox() { }
        public void QueryPosition() { }
        public void FindRow() { }
        public void Restrict() { }
        public void CreateBookmark() { }
        public void FreeBookmark() { }
        public void SortTable() { }
        public void QuerySortOrder() { }
    }

    [ComVisible(true)]
    public class AddrBook : MapiProp, IAddrBook
    {
        const uint MAPI_MAILUSER = 6, MAPI_DISTLIST = 8;

        public void OpenEntry(uint cbEntryID, IntPtr entryID, IntPtr iid, uint flags, out uint objType, out IntPtr unk)
        {
            var id = new byte[cbEntryID];
            Marshal.Copy(entryID, id, 0, id.Length);
            MapiProp entry = Open(id);
            objType = entry is DistList ? MAPI_DISTLIST : MAPI_MAILUSER;
            unk = Marshal.GetComInterfaceForObject(entry, typeof(IMAPIProp));
        }
    }

    [ComVisible(true)]
    public class MapiSession : IMAPISession
    {
        readonly AddrBook addressBook = new AddrBook();

        public void OpenAddressBook(IntPtr uiParam, IntPtr iid, uint flags, out IntPtr adrBook) => adrBook = Marshal.GetComInterfaceForObject(addressBook, typeof(IAddrBook));
        public void GetLastError() { }
        public void GetMsgStoresTable() { }
        public void OpenMsgStore() { }
    }
}
