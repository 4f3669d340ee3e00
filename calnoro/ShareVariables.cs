using System.Collections.Generic;

using Aisino.Framework.Plugin.Core.Util;
using System.IO;
using Aisino.FTaxBase;
using Aisino.Framework.Plugin.Core;

namespace calnoro
{
    public class ShareVariables
    {
        //log日志存放路径
        public  static string logPath = Path.Combine(PropertyUtil.GetValue("MAIN_PATH"), "Log\\");

        //启动路径/Bin/
        public static string cofPath = System.IO.Path.Combine(PropertyUtil.GetValue("MAIN_PATH"), "Bin\\");

        /// <summary>
        /// If creating this throws, every later use of ShareVariables fails with
        /// TypeInitializationException.
        /// </summary>
        public static TaxCard staticTaxCardInstance = TaxCardFactory.CreateTaxCard();

        //企业所得税优惠政策事项列表
        public static SortedList<string, string> CPYflbmList = new SortedList<string, string>();

        public static bool staticLogFlog = true;

        public static string staticOilLSH = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX"; //用于加油
    }
}
