using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RALDEDEX
{
    public partial class AdrBookUtil
    {
        // mapiSession: the MAPIOBJECT of Outlook's NameSpace
        public unsafe AdrBookUtil(object mapiSession)
        {
            pSessionUnknown = (IUnknown*)Marshal.GetIUnknownForObject(mapiSession);
            Guid iid = MAPI32.IID_IMAPISession;
            IMAPISession* session;
            MAPI32.Check(((delegate* unmanaged[Stdcall]<IUnknown*, Guid*, IMAPISession**, int>)pSessionUnknown->lpVtbl[0])(pSessionUnknown, &iid, &session));
            pSession = session;
            IAddrBook* adrBook;
            // IMAPISession::OpenAddressBook
            MAPI32.Check(((delegate* unmanaged[Stdcall]<IMAPISession*, IntPtr, Guid*, uint, IAddrBook**, int>)pSession->lpVtbl[6])(pSession, IntPtr.Zero, null, 0, &adrBook));
            pAdrBook = adrBook;
        }

        // "name\naddress\n" for each member of the list (its MAPIOBJECT), the address being the member's SMTP address
        public unsafe string GetSmtpAddressesByDistributionList(object distributionList)
        {
            StringBuilder result = new StringBuilder();
            IUnknown* pListUnknown = (IUnknown*)Marshal.GetIUnknownForObject(distributionList);
            IDistList* pList = null;
            IMAPITable* pTable = null;
            SRowSet* pRows = null;
            try
            {
                Guid iid = MAPI32.IID_IDistList;
                MAPI32.Check(((delegate* unmanaged[Stdcall]<IUnknown*, Guid*, IDistList**, int>)pListUnknown->lpVtbl[0])(pListUnknown, &iid, &pList));
                // IMAPIContainer::GetContentsTable
                MAPI32.Check(((delegate* unmanaged[Stdcall]<IDistList*, uint, IMAPITable**, int>)pList->lpVtbl[14])(pList, 0, &pTable));
                while (true)
                {
                    // IMAPITable::QueryRows
                    MAPI32.Check(((delegate* unmanaged[Stdcall]<IMAPITable*, int, uint, SRowSet**, int>)pTable->lpVtbl[19])(pTable, 50, 0, &pRows));
                    if (pRows->cRows == 0)
                        break;
                    for (uint i = 0; i < pRows->cRows; i++)
                        AppendMember(result, &(&pRows->aRow)[i]);
                    MAPI32.FreeProws(pRows);
                    pRows = null;
                }
            }
            finally
            {
                MAPI32.FreeProws(pRows);
                MAPI32.Release(pTable);
                MAPI32.Release(pList);
                MAPI32.Release(pListUnknown);
            }
            return result.ToString();
        }

        private unsafe void AppendMember(StringBuilder result, SRow* pRow)
        {
            string name = null;
            SBinary* pEntryId = null;
            for (uint i = 0; i < pRow->cValues; i++)
            {
                SPropValue* pValue = &pRow->lpProps[i];
                if (pValue->ulPropTag == MAPI32.PR_DISPLAY_NAME)
                    name = Marshal.PtrToStringAnsi(*(IntPtr*)&pValue->Value);
                else if (pValue->ulPropTag == MAPI32.PR_ENTRYID)
                    pEntryId = &pValue->Value;
            }
            if (pEntryId == null)
                return;

            uint objType;
            IUnknown* pMember = null;
            SPropValue* pSmtp = null;
            // IAddrBook::OpenEntry
            MAPI32.Check(((delegate* unmanaged[Stdcall]<IAddrBook*, uint, byte*, Guid*, uint, uint*, IUnknown**, int>)pAdrBook->lpVtbl[14])(pAdrBook, pEntryId->cb, pEntryId->lpb, null, 0, &objType, &pMember));
            try
            {
                if (MAPI32.HrGetOneProp(pMember, MAPI32.PR_SMTP_ADDRESS, &pSmtp) >= 0)
                    result.Append(name).Append('\n').Append(Marshal.PtrToStringAnsi(*(IntPtr*)&pSmtp->Value)).Append('\n');
            }
            finally
            {
                MAPI32.MAPIFreeBuffer(pSmtp);
                MAPI32.Release(pMember);
            }
        }

        private unsafe void AdrBookCleanup()
        {
            MAPI32.Release(pAdrBook);
            MAPI32.Release(pSession);
            MAPI32.Release(pSessionUnknown);
            pAdrBook = null;
            pSession = null;
            pSessionUnknown = null;
        }
    }
}
