// Stand-in for the tax authority's server (Aisino.Framework.Plugin.Core.Https), in the same process.
// Each business code is answered from the records in Bin/authority.xml: the admin type, the kinds each
// taxpayer is granted on the HX and ZC channels, the applications handed out and the red-letter sheets.
// Without Bin/authority.xml the send fails, as an unreachable server would.
using System;
using System.IO;
using System.Xml;

namespace Aisino.Framework.Plugin.Core.Https
{
    public class HttpsSender
    {
        public static int SendMsg(string code, string msg, ref string recvMsg)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin", "authority.xml");
            if (!File.Exists(path))
            {
                recvMsg = "无法连接税务机关";
                return -1;
            }
            XmlDocument records = new XmlDocument();
            records.Load(path);
            XmlDocument request = new XmlDocument();
            request.LoadXml(msg);
            XmlDocument reply = new XmlDocument();
            bool hx = request.DocumentElement.Name == "FPXT";
            XmlElement taxpayer = Find(records.DocumentElement, "taxpayer", "nsrsbh", Value(request, hx ? "NSRSBH" : "nsrsbh"));
            switch (code)
            {
                case "0020":
                    Add(Open(reply, true, 0, "成功"), "ZGLX", records.DocumentElement.GetAttribute("zglx"));
                    break;
                case "0023":
                case "0026":
                    List(reply, taxpayer, hx);
                    break;
                case "0021":
                case "0024":
                    if (Apply(reply, taxpayer, hx, request))
                    {
                        records.Save(path);
                    }
                    break;
                case "0054":
                    if (Revoke(reply, taxpayer, Value(request, "hzxxbbh")))
                    {
                        records.Save(path);
                    }
                    break;
                default:
                    recvMsg = "不支持的业务：" + code;
                    return 1;
            }
            recvMsg = reply.InnerXml;
            return 0;
        }

        /// <summary>
        /// The kinds granted to the taxpayer on the channel asked.
        /// </summary>
        private static void List(XmlDocument reply, XmlElement taxpayer, bool hx)
        {
            XmlElement body = Open(reply, hx, taxpayer == null ? 1 : 0, taxpayer == null ? "纳税人未登记" : "成功");
            if (taxpayer == null)
            {
                return;
            }
            foreach (XmlElement kind in taxpayer.SelectNodes(hx ? "kind[@channel='HX']" : "kind[@channel='ZC']"))
            {
                XmlElement item = Add(body, hx ? "PZHDXX" : "group");
                Add(item, hx ? "FPZL" : "fplx_dm", kind.GetAttribute("fpzl"));
                Add(item, hx ? "FPZLMC" : "fpzl_mc", kind.GetAttribute("name"));
                Add(item, hx ? "FPZLDM" : "fpzl_dm", kind.GetAttribute("code"));
                Add(item, hx ? "MCFPXE" : "mcfpxe", kind.GetAttribute("limit"));
            }
        }

        /// <summary>
        /// Grants an application of a kind the taxpayer holds on this channel, for a whole number of
        /// invoices from 1 to the kind's limit, under the next application number.
        /// </summary>
        private static bool Apply(XmlDocument reply, XmlElement taxpayer, bool hx, XmlDocument request)
        {
            string[] names = { "fpzl", "slsl", "zjlx", "zjhm", "jbrxm", "slsj" };
            string[] fields = hx ? new[] { "FPZL", "SLSL", "ZJLX", "ZJHM", "JBRXM", "SLSJ" } : new[] { "fplx_dm", "slsl", "zjlx", "zjhm", "jbrxm", "slsj" };
            XmlElement kind = Find(taxpayer, hx ? "kind[@channel='HX']" : "kind[@channel='ZC']", "fpzl", Value(request, fields[0]));
            int count;
            int error = taxpayer == null ? 1 : kind == null ? 2
                : !int.TryParse(Value(request, fields[1]), out count) || count < 1 || count > int.Parse(kind.GetAttribute("limit")) ? 3 : 0;
            string[] messages = { "申领成功", "纳税人未登记", "未核定该发票种类", "申领数量须为1至" + (kind == null ? "" : kind.GetAttribute("limit")) + "的整数" };
            XmlElement body = Open(reply, hx, error, messages[error]);
            if (error != 0)
            {
                return false;
            }
            XmlElement application = taxpayer.OwnerDocument.CreateElement("application");
            application.SetAttribute("slxh", (taxpayer.OwnerDocument.SelectNodes("//application").Count + 1).ToString());
            for (int i = 0; i < fields.Length; i++)
            {
                application.SetAttribute(names[i], Value(request, fields[i]));
            }
            taxpayer.AppendChild(application);
            Add(body, hx ? "SLXH" : "slxh", application.GetAttribute("slxh"));
            return true;
        }

        /// <summary>
        /// Withdraws a sheet registered for the taxpayer that is not withdrawn yet.
        /// </summary>
        private static bool Revoke(XmlDocument reply, XmlElement taxpayer, string xxbbh)
        {
            XmlElement sheet = Find(taxpayer, "sheet", "xxbbh", xxbbh);
            int error = taxpayer == null ? 1 : sheet == null ? 2 : sheet.GetAttribute("state") == "已撤销" ? 3 : 0;
            string[] messages = { "撤销成功", "纳税人未登记", "未找到该红字信息表", "该红字信息表已撤销" };
            XmlElement tyxx = Add(Add(Add(reply, "business"), "body"), "tyxx");
            Add(tyxx, "returncode", error.ToString("00"));
            Add(tyxx, "returnmsg", messages[error]);
            if (error != 0)
            {
                return false;
            }
            sheet.SetAttribute("state", "已撤销");
            return true;
        }

        /// <summary>
        /// Starts a reply: FPXT/OUTPUT with CODE and MESS for the HX channel, business/body with
        /// returnCode and returnMessage for the ZC channel. Returns the element the data goes in.
        /// </summary>
        private static XmlElement Open(XmlDocument reply, bool hx, int error, string message)
        {
            XmlElement body = hx ? Add(Add(reply, "FPXT"), "OUTPUT") : Add(Add(reply, "business"), "body");
            Add(body, hx ? "CODE" : "returnCode", error.ToString(hx ? "0000" : "00"));
            Add(body, hx ? "MESS" : "returnMessage", message);
            return body;
        }

        private static XmlElement Add(XmlNode parent, string name, string text = null)
        {
            XmlElement element = (parent as XmlDocument ?? parent.OwnerDocument).CreateElement(name);
            element.InnerText = text ?? string.Empty;
            parent.AppendChild(element);
            return element;
        }

        private static XmlElement Find(XmlNode parent, string path, string attribute, string value)
        {
            if (parent != null)
            {
                foreach (XmlElement node in parent.SelectNodes(path))
                {
                    if (node.GetAttribute(attribute) == value)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        private static string Value(XmlDocument request, string name)
        {
            XmlNode node = request.SelectSingleNode("//" + name);
            return node == null ? string.Empty : node.InnerText;
        }
    }
}
