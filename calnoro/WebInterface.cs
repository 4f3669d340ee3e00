/*
 * Builds request XML documents for a web service from tax-card device data, sends the admin-type
 * query and interprets replies. Each request builder creates a GBK-declared tree under either
 * FPXT/INPUT or business/body. DownloadAdminType sends the admin-type request through HttpsSender
 * and passes the reply to ParseGetAdminTypeOutput, which saves accepted replies to disk.
 * ParseReturnOutput takes a return reply, writes the decoded confirmation data to the tax card and
 * reports whether a failure came from the server or the device. Most methods catch exceptions, log
 * them, pass them to ExceptionHandler and return null or false.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Aisino.Framework.Plugin.Core;
using Aisino.Framework.Plugin.Core.Https;
using Aisino.Framework.Plugin.Core.Util;
using Aisino.FTaxBase;

namespace calnoro
{
    /// <summary>
    /// Plain address holder. Its string fields start as empty strings, so they are not null unless
    /// a caller assigns null, and isSyn starts false.
    /// </summary>
    public class WebApplyAddressInfo
    {
        public string address = string.Empty;

        public string cellphone = string.Empty;

        public string landline = string.Empty;

        public string memo = string.Empty;

        public string postcode = string.Empty;

        public string receiverName = string.Empty;

        public bool isSyn;
    }

    public class WebInterface
    {
        private static log4net.ILog loger = LogUtil.GetLogger<WebInterface>();

        /// <summary>
        /// Created once, when the class is first used, and shared by every static method.
        /// CreateAddressInfoInput is the exception: it reads ShareVariables.staticTaxCardInstance
        /// instead.
        /// </summary>
        private static TaxCard TaxCardInstance = TaxCardFactory.CreateTaxCard();

        /// <summary>
        /// Returns null, rather than throwing, if reading the tax code fails.
        /// </summary>
        public static XmlDocument CreateAddressInfoInput()
        {
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                // The declaration is a child node, so the InnerXml string sent by
                // DownloadAdminType begins with it.
                var xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(xmldecl);
                var elt_FPXT = xmlDocument.CreateElement("FPXT");
                xmlDocument.AppendChild(elt_FPXT);
                var elt_INPUT = xmlDocument.CreateElement("INPUT");
                elt_FPXT.AppendChild(elt_INPUT);
                var elt_NSRSBH = xmlDocument.CreateElement("NSRSBH");
                elt_NSRSBH.InnerText = ShareVariables.staticTaxCardInstance.TaxCode;
                elt_INPUT.AppendChild(elt_NSRSBH);
                // Whitespace is left unpreserved while the tree is built, then switched on before
                // returning. A later Save therefore writes the tree without added indentation.
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                result = null;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Unlike the other builders, this one has no try/catch and needs no device data.
        /// DownloadAdminType catches anything it throws.
        /// </summary>
        public static XmlDocument CreateGetAdminTypeInput()
        {
            var xmlDocument = new XmlDocument();
            var xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
            xmlDocument.PreserveWhitespace = false;
            xmlDocument.AppendChild(xmldecl);
            var elt_FPXT = xmlDocument.CreateElement("FPXT");
            xmlDocument.AppendChild(elt_FPXT);
            var elt_INPUT = xmlDocument.CreateElement("INPUT");
            elt_FPXT.AppendChild(elt_INPUT);
            var elt_BUSINESSID = xmlDocument.CreateElement("BUSINESSID");
            elt_BUSINESSID.InnerText = "ZGLX_CX";
            elt_INPUT.AppendChild(elt_BUSINESSID);
            xmlDocument.PreserveWhitespace = true;
            return xmlDocument;
        }

        /// <summary>
        /// 下载管理类型，成功时由ParseGetAdminTypeOutput保存AdminType.xml
        /// </summary>
        public static bool DownloadAdminType()
        {
            bool result;
            try
            {
                string recvMsg = string.Empty;
                // recvMsg is filled through the ref argument. A nonzero res means the send failed,
                // and recvMsg then holds the text that is logged.
                int res = HttpsSender.SendMsg("0020", CreateGetAdminTypeInput().InnerXml, ref recvMsg);
                if (res != 0)
                {
                    loger.Error(recvMsg);
                    // This failure is only logged and is not passed to ExceptionHandler, unlike
                    // the exception paths below.
                    return false;
                }
                var xmlDocument = new XmlDocument();
                // A reply that is not well-formed XML throws here and falls into the generic
                // catch, which returns false.
                xmlDocument.LoadXml(recvMsg);
                result = ParseGetAdminTypeOutput(xmlDocument);
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                result = false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 和信渠道申领的发票种类：专用发票、普通发票
        /// </summary>
        public static bool IsHxInvType(string type)
        {
            // Exact string match, so "00", " 0" or null give false.
            return type == "0" || type == "2";
        }

        /// <summary>
        /// 增票渠道申领的发票种类：机动车、二手车、货运、卷票、电子普通发票
        /// </summary>
        public static bool IsZcInvType(string type)
        {
            // Matches only three-digit forms. For example, "025" gives true, while "25" gives
            // false because no padding is applied.
            return type == "005" || type == "006" || type == "009" || type == "025" || type == "026";
        }

        /// <summary>
        /// 和信可申领发票种类查询，设备信息放在FPXT/INPUT下
        /// </summary>
        public static XmlDocument CreateHXAvailableListInput()
        {
            // Any failure while reading the tax card, such as the machine number or the control
            // number, makes this return null.
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                var xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(xmldecl);
                var elt_FPXT = xmlDocument.CreateElement("FPXT");
                xmlDocument.AppendChild(elt_FPXT);
                var elt_INPUT = xmlDocument.CreateElement("INPUT");
                elt_FPXT.AppendChild(elt_INPUT);
                var elt_NSRSBH = xmlDocument.CreateElement("NSRSBH");
                elt_NSRSBH.InnerText = TaxCardInstance.TaxCode;
                elt_INPUT.AppendChild(elt_NSRSBH);
                var elt_KPJH = xmlDocument.CreateElement("KPJH");
                elt_KPJH.InnerText = TaxCardInstance.Machine.ToString();
                elt_INPUT.AppendChild(elt_KPJH);
                var elt_SBBH = xmlDocument.CreateElement("SBBH");
                elt_SBBH.InnerText = TaxCardInstance.GetInvControlNum();
                elt_INPUT.AppendChild(elt_SBBH);
                var elt_DCBB = xmlDocument.CreateElement("DCBB");
                elt_DCBB.InnerText = TaxCardInstance.StateInfo.DriverVersion;
                elt_INPUT.AppendChild(elt_DCBB);
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                result = null;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 增票可申领发票种类查询，纳税人识别号放在business/body下
        /// </summary>
        public static XmlDocument CreateZCAvailableListInput()
        {
            // Uses a different layout from the FPXT builders: lower-case business/body/nsrsbh
            // instead of FPXT/INPUT/NSRSBH.
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                var xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(xmldecl);
                var xe_business = xmlDocument.CreateElement("business");
                xmlDocument.AppendChild(xe_business);
                var xe_body = xmlDocument.CreateElement("body");
                xe_business.AppendChild(xe_body);
                var xe_nsrsbh = xmlDocument.CreateElement("nsrsbh");
                xe_nsrsbh.InnerText = TaxCardInstance.TaxCode;
                xe_body.AppendChild(xe_nsrsbh);
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                result = null;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// The caller must pass the same buffVersion to ParseReturnOutput. It is sent as PROTOCOL
        /// here, and there it selects which device call receives the reply. The volume itself goes
        /// under a THJS child of INPUT.
        /// </summary>
        public static XmlDocument CreateReturnInput(UnlockInvoice volumeInfo, int buffVersion)
        {
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                var xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(xmldecl);
                var elt_FPXT = xmlDocument.CreateElement("FPXT");
                xmlDocument.AppendChild(elt_FPXT);
                var elt_INPUT = xmlDocument.CreateElement("INPUT");
                elt_FPXT.AppendChild(elt_INPUT);
                var elt_TYPE = xmlDocument.CreateElement("TYPE");
                elt_TYPE.InnerText = "1";
                elt_INPUT.AppendChild(elt_TYPE);
                var elt_PROTOCOL = xmlDocument.CreateElement("PROTOCOL");
                elt_PROTOCOL.InnerText = buffVersion.ToString();
                elt_INPUT.AppendChild(elt_PROTOCOL);
                var elt_NSRSBH = xmlDocument.CreateElement("NSRSBH");
                elt_NSRSBH.InnerText = TaxCardInstance.TaxCode;
                elt_INPUT.AppendChild(elt_NSRSBH);
                var elt_KPJH = xmlDocument.CreateElement("KPJH");
                elt_KPJH.InnerText = TaxCardInstance.Machine.ToString();
                elt_INPUT.AppendChild(elt_KPJH);
                var elt_SBBH = xmlDocument.CreateElement("SBBH");
                elt_SBBH.InnerText = TaxCardInstance.GetInvControlNum();
                elt_INPUT.AppendChild(elt_SBBH);
                var elt_DCBB = xmlDocument.CreateElement("DCBB");
                elt_DCBB.InnerText = TaxCardInstance.StateInfo.DriverVersion;
                elt_INPUT.AppendChild(elt_DCBB);
                var elt_HASH = xmlDocument.CreateElement("HASH");
                elt_HASH.InnerText = DownloadCommon.GetDecimalStr(TaxCardInstance.Get9BitHashTaxCode());
                elt_INPUT.AppendChild(elt_HASH);
                var elt_YSSH = xmlDocument.CreateElement("YSSH");
                elt_YSSH.InnerText = TaxCardInstance.CompressCode;
                elt_INPUT.AppendChild(elt_YSSH);
                var elt_CZLX = xmlDocument.CreateElement("CZLX");
                elt_CZLX.InnerText = "F3";
                elt_INPUT.AppendChild(elt_CZLX);
                var elt_THJS = xmlDocument.CreateElement("THJS");
                elt_INPUT.AppendChild(elt_THJS);
                var elt_FPZL = xmlDocument.CreateElement("FPZL");
                elt_FPZL.InnerText = volumeInfo.Kind.ToString();
                elt_THJS.AppendChild(elt_FPZL);
                var elt_LBDM = xmlDocument.CreateElement("LBDM");
                elt_LBDM.InnerText = volumeInfo.TypeCode;
                elt_THJS.AppendChild(elt_LBDM);
                var elt_QSHM = xmlDocument.CreateElement("QSHM");
                // PadLeft only pads and never truncates. For example, "123" becomes "00000123",
                // while a 9-digit number stays as it is. A null Number throws, so the method
                // returns null.
                elt_QSHM.InnerText = volumeInfo.Number.PadLeft(8, '0');
                elt_THJS.AppendChild(elt_QSHM);
                var elt_FPFS = xmlDocument.CreateElement("FPFS");
                elt_FPFS.InnerText = volumeInfo.Count.ToString();
                elt_THJS.AppendChild(elt_FPFS);
                var elt_FLAG = xmlDocument.CreateElement("FLAG");
                // A null Buffer makes Convert.ToBase64String throw ArgumentNullException, so the
                // method returns null.
                elt_FLAG.InnerText = Convert.ToBase64String(volumeInfo.Buffer);
                elt_THJS.AppendChild(elt_FLAG);
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                result = null;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Has no try/catch. If the CODE or ZGLX node is absent, SelectSingleNode returns null and
        /// InnerText throws NullReferenceException. DownloadAdminType catches that, but other
        /// callers must handle it themselves. "//CODE" matches the first CODE element anywhere in
        /// the reply.
        /// </summary>
        public static bool ParseGetAdminTypeOutput(XmlDocument doc)
        {
            var nodecode = doc.SelectSingleNode("//CODE");
            if (nodecode.InnerText.Equals("0000"))
            {
                var zglx = doc.SelectSingleNode("//ZGLX").InnerText;
                // Only these two ZGLX values are accepted. For example, CODE "0000" with ZGLX "X"
                // returns false, and nothing is saved.
                if (zglx.Equals("CTAIS2.0") || zglx.Equals("JS"))
                {
                    // Saves the whole reply document and overwrites any existing AdminType.xml at
                    // that path.
                    doc.Save(ShareVariables.cofPath + "\\AdminType.xml");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// There are three outcomes. If CODE is not "0000", it returns false with isDeviceError
        /// false and msg set to the MESS text. If the device rejects the data, it returns false
        /// with isDeviceError true and msg set to ErrCode. Otherwise it returns true with an empty
        /// msg.
        /// </summary>
        public static bool ParseReturnOutput(XmlDocument doc, int buffVersion, out bool isDeviceError, out string msg)
        {
            bool result;
            try
            {
                var invVolumeApp = new InvVolumeApp();
                var nodecode = doc.SelectSingleNode("//CODE");
                // MESS is looked up before CODE is checked. If it is missing and CODE is not
                // "0000", the null dereference lands in the catch, and msg becomes that
                // exception's message.
                var nodemess = doc.SelectSingleNode("//MESS");
                if (!nodecode.InnerText.Equals("0000"))
                {
                    isDeviceError = false;
                    msg = nodemess.InnerText;
                    result = false;
                }
                else
                {
                    var nodeFpjjsmw = doc.SelectSingleNode("//FPJJSMW");
                    // FPJJSMW must be present and hold valid base64. Otherwise the exception is
                    // caught and false is returned with isDeviceError false.
                    var confirmData = Convert.FromBase64String(nodeFpjjsmw.InnerText);
                    // Version 1 passes the data and its length to the extended confirm call, and
                    // version 0 writes it as a sub-result. For any other value no device call is
                    // made, and the RetCode check below still runs.
                    if (1 == buffVersion)
                    {
                        TaxCardInstance.NRetInvExtInvConfirm(ExtInvType.ExtremeInvConfirm, confirmData, confirmData.Length);
                    }
                    else if (buffVersion == 0)
                    {
                        TaxCardInstance.NRetInvWriteSubResult(confirmData);
                    }
                    // A nonzero RetCode is reported as a device error, so the caller can tell it
                    // apart from a server-side refusal.
                    if (TaxCardInstance.RetCode != 0)
                    {
                        isDeviceError = true;
                        msg = TaxCardInstance.ErrCode;
                        result = false;
                    }
                    else
                    {
                        isDeviceError = false;
                        msg = string.Empty;
                        result = true;
                    }
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                // Out parameters must be assigned on every path, including each catch, before the
                // method returns.
                isDeviceError = false;
                msg = be.Message;
                result = false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                isDeviceError = false;
                msg = e.Message;
                result = false;
            }
            return result;
        }
    }
}
