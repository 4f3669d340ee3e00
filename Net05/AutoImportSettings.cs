using System.IO;
using System.Xml;

namespace Net05
{
    /// <summary>
    /// 将自动导入设置写给票据交换引擎：Net05.dll所在目录下的AutoImport_发票类型.xml
    /// </summary>
    public class AutoImportSettings
    {
        public object Write(string fplx, string zyFplx, string fpPath, string bfPath, string hxPath, string inter, string dllPath, bool isStart)
        {
            new Log().CheckLog(dllPath);
            int interval;
            if (!int.TryParse(inter, out interval) || interval <= 0)
            {
                return "轮询间隔必须为大于0的整数秒";
            }
            XmlDocument xmldoc = new XmlDocument();
            XmlElement root = xmldoc.CreateElement("Dataset");
            xmldoc.AppendChild(root);
            string[,] items = { { "FPLX", fplx }, { "ZYFPLX", zyFplx }, { "DRpath", fpPath }, { "BFpath", bfPath }, { "HXpath", hxPath }, { "UsePolling", isStart.ToString() }, { "Interval", inter } };
            for (int i = 0; i < items.GetLength(0); i++)
            {
                XmlElement xe = xmldoc.CreateElement(items[i, 0]);
                xe.InnerText = items[i, 1];
                root.AppendChild(xe);
            }
            xmldoc.Save(Path.Combine(Path.GetDirectoryName(dllPath), "AutoImport_" + fplx + ".xml"));
            return null;
        }
    }
}
