/*
 * Declares storage operations for WebApplyAddressInfo records, tracking which record is the
 * default and handling records marked as synced.
 */
using System.Collections.Generic;
using Aisino.Framework.Plugin.Core;

namespace calnoro
{
    internal interface ILYGL_PSXX
    {
        bool InsertAddrInfo(WebApplyAddressInfo addrInfo, bool isDefault);

        bool DeleteAddrInfo(WebApplyAddressInfo addrInfo);

        bool UpdateAddrDefault(WebApplyAddressInfo oldAddr, WebApplyAddressInfo addrInfo);

        bool CheckExist(WebApplyAddressInfo addrInfo);

        WebApplyAddressInfo SelectDefaultAddr();

        /// <summary>
        /// Both results are out parameters, so each implementation must assign both before it
        /// returns.
        /// </summary>
        void SelectAddrInfos(out List<WebApplyAddressInfo> addrInfoList, out List<bool> isDefaultList);

        void DeleteSynAddrInfos();

        int CountSynAddrItems();
    }
}
