using System.IO;
using System.Windows.Forms;
using Aisino.Framework.Plugin.Core;
using Microsoft.Win32;

namespace calnoro
{
    public class ApplyAdmin
    {
        /// <summary>
        /// 检查开票员XML是否存在，如果不存在则下载
        /// </summary>
        public static bool ApplyAdminCheck(string path)
        {
            // The download runs only when AdminType.xml is missing; an existing file is never
            // refreshed.
            if (!File.Exists(path + "\\AdminType.xml"))
            {
                bool error = WebInterface.DownloadAdminType();
                // The download returns true on success, so false here makes the check fail.
                if (!error)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
