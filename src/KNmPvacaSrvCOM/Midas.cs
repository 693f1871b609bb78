/*
 * Declares, with ComImport under a fixed GUID, the IAppServer COM interface whose seven provider
 * methods KNmPvaca implements by forwarding them to the WCF service. Provider names and command
 * text are marshaled as BSTR strings, while the other object parameters travel as variants. Ref
 * parameters let values such as OwnerData and Params come back to the COM caller.
 */
using System;
using System.Runtime.InteropServices;

namespace Midas
{
    [ComVisible(true)]
    [Guid("550DDA85-0185-11D1-A4F7-00C04FB9C953")]
    [ComImport(), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface IAppServer
    {
        object AS_ApplyUpdates([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_GetRecords([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, int Count, out int RecsOut, int Options, [In, MarshalAs(UnmanagedType.BStr)] string CommandText, ref object Params, ref object OwnerData);
        object AS_DataRequest([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, ref object OwnerData);
        object AS_RowRequest([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In, MarshalAs(UnmanagedType.BStr)] string CommandText, ref object Params, ref object OwnerData);
    }
}
