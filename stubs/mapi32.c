/* Stand-in for Windows' MAPI32.DLL (not to be had here), built into libMAPI32.so: the buffer functions and the
   property helpers that the project imports, calling the objects' IMAPIProp vtables as MAPI does. */
#include <stdlib.h>

typedef unsigned int ULONG;
typedef int HRESULT;
typedef struct { ULONG ulPropTag, dwAlignPad; union { HRESULT err; void *p[2]; } Value; } SPropValue;
typedef struct { ULONG cValues; ULONG aulPropTag[1]; } SPropTagArray;
typedef struct { ULONG ulAdrEntryPad, cValues; SPropValue *lpProps; } SRow;
typedef struct { ULONG cRows; SRow aRow[1]; } SRowSet;
/* each buffer has a header; the buffers of MAPIAllocateMore hang on the first one and are freed with it */
typedef struct Block { struct Block *next; void *pad; } Block;

#define VTBL(obj, slot) ((*(void ***)(obj))[slot])
#define PT_ERROR 0xA
#define MAPI_E_NOT_ENOUGH_MEMORY ((HRESULT)0x8007000E)

HRESULT MAPIInitialize(void *lpMapiInit) { return 0; }
void MAPIUninitialize(void) { }

HRESULT MAPIAllocateBuffer(ULONG cbSize, void **lppBuffer)
{
    Block *b = calloc(1, sizeof(Block) + cbSize);
    if (!b) return MAPI_E_NOT_ENOUGH_MEMORY;
    *lppBuffer = b + 1;
    return 0;
}

HRESULT MAPIAllocateMore(ULONG cbSize, void *lpObject, void **lppBuffer)
{
    Block *head = (Block *)lpObject - 1, *b = calloc(1, sizeof(Block) + cbSize);
    if (!b) return MAPI_E_NOT_ENOUGH_MEMORY;
    b->next = head->next;
    head->next = b;
    *lppBuffer = b + 1;
    return 0;
}

ULONG MAPIFreeBuffer(void *lpBuffer)
{
    Block *b = lpBuffer ? (Block *)lpBuffer - 1 : NULL;
    while (b) {
        Block *next = b->next;
        free(b);
        b = next;
    }
    return 0;
}

void FreeProws(SRowSet *lpRows)
{
    if (!lpRows) return;
    for (ULONG i = 0; i < lpRows->cRows; i++)
        MAPIFreeBuffer(lpRows->aRow[i].lpProps);
    MAPIFreeBuffer(lpRows);
}

/* IMAPIProp::GetProps is slot 5 of the vtable, SetProps slot 8 */
HRESULT HrGetOneProp(void *lpMapiProp, ULONG ulPropTag, SPropValue **lppProp)
{
    typedef HRESULT (*GetProps)(void *, SPropTagArray *, ULONG, ULONG *, SPropValue **);
    SPropTagArray tags = { 1, { ulPropTag } };
    ULONG count = 0;
    *lppProp = NULL;
    HRESULT hr = ((GetProps)VTBL(lpMapiProp, 5))(lpMapiProp, &tags, 0, &count, lppProp);
    if (hr >= 0 && ((*lppProp)->ulPropTag & 0xFFFF) == PT_ERROR) {
        hr = (*lppProp)->Value.err;
        MAPIFreeBuffer(*lppProp);
        *lppProp = NULL;
    }
    return hr;
}

HRESULT HrSetOneProp(void *lpMapiProp, SPropValue *lpProp)
{
    typedef HRESULT (*SetProps)(void *, ULONG, SPropValue *, void **);
    return ((SetProps)VTBL(lpMapiProp, 8))(lpMapiProp, 1, lpProp, NULL);
}
