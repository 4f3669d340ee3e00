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
    /// Holds one delivery address entry; every text field starts as an empty string, so an unset
    /// field is never null.
    /// </summary>
    public class WebApplyAddressInfo
    {
        public string address = string.Empty;

        public string cellphone = string.Empty;

        public string landline = string.Empty;

        public string memo = string.Empty;

        public string postcode = string.Empty;

        public string receiverName = string.Empty;

        /// <summary>
        /// Marks an entry that came from a sync rather than one entered locally; the repository can
        /// count and delete these entries as a group.
        /// </summary>
        public bool isSyn;
    }

    public class WebInterface
    {
        private static log4net.ILog loger = LogUtil.GetLogger<WebInterface>();

        private static TaxCard TaxCardInstance = TaxCardFactory.CreateTaxCard();

        /// <summary>
        /// Builds the address query request with the taxpayer code under FPXT/INPUT/NSRSBH. Returns
        /// null after logging and reporting any failure.
        /// </summary>
        public static XmlDocument CreateAddressInfoInput()
        {
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                // Every request declares GBK encoding, so the text has to be written out in GBK
                // when it is sent.
                var newChild = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(newChild);
                var xmlElement = xmlDocument.CreateElement("FPXT");
                xmlDocument.AppendChild(xmlElement);
                var xmlElement2 = xmlDocument.CreateElement("INPUT");
                xmlElement.AppendChild(xmlElement2);
                var xmlElement3 = xmlDocument.CreateElement("NSRSBH");
                xmlElement3.InnerText = ShareVariables.staticTaxCardInstance.TaxCode;
                xmlElement2.AppendChild(xmlElement3);
                // Whitespace preservation is switched off while the nodes are built and switched
                // back on before returning, so no indentation nodes get into the request.
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException ex)
            {
                loger.Error(ex.Message);
                ExceptionHandler.HandleError(ex);
                result = null;
            }
            catch (Exception ex2)
            {
                loger.Error(ex2.Message);
                ExceptionHandler.HandleError(ex2);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Asks which tax administration system applies. Unlike the other builders, this one has no
        /// catch, so any exception reaches the caller.
        /// </summary>
        public static XmlDocument CreateGetAdminTypeInput()
        {
            var xmlDocument = new XmlDocument();
            var newChild = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
            xmlDocument.PreserveWhitespace = false;
            xmlDocument.AppendChild(newChild);
            var xmlElement = xmlDocument.CreateElement("FPXT");
            xmlDocument.AppendChild(xmlElement);
            var xmlElement2 = xmlDocument.CreateElement("INPUT");
            xmlElement.AppendChild(xmlElement2);
            var xmlElement3 = xmlDocument.CreateElement("BUSINESSID");
            xmlElement3.InnerText = "ZGLX_CX";
            xmlElement2.AppendChild(xmlElement3);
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
                int res = HttpsSender.SendMsg("0020", CreateGetAdminTypeInput().InnerXml, ref recvMsg);
                if (res != 0)
                {
                    loger.Error(recvMsg);
                    return false;
                }
                var xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(recvMsg);
                result = ParseGetAdminTypeOutput(xmlDocument);
            }
            catch (BaseException ex)
            {
                loger.Error(ex.Message);
                ExceptionHandler.HandleError(ex);
                result = false;
            }
            catch (Exception ex2)
            {
                loger.Error(ex2.Message);
                ExceptionHandler.HandleError(ex2);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 和信渠道申领的发票种类：专用发票、普通发票
        /// </summary>
        public static bool IsHxInvType(string type)
        {
            return type == "0" || type == "2";
        }

        /// <summary>
        /// 增票渠道申领的发票种类：机动车、二手车、货运、卷票、电子普通发票
        /// </summary>
        public static bool IsZcInvType(string type)
        {
            return type == "005" || type == "006" || type == "009" || type == "025" || type == "026";
        }

        /// <summary>
        /// 和信可申领发票种类查询，设备信息放在FPXT/INPUT下
        /// </summary>
        public static XmlDocument CreateHXAvailableListInput()
        {
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                var newChild = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(newChild);
                var xmlElement = xmlDocument.CreateElement("FPXT");
                xmlDocument.AppendChild(xmlElement);
                var xmlElement2 = xmlDocument.CreateElement("INPUT");
                xmlElement.AppendChild(xmlElement2);
                var xmlElement3 = xmlDocument.CreateElement("NSRSBH");
                xmlElement3.InnerText = TaxCardInstance.TaxCode;
                xmlElement2.AppendChild(xmlElement3);
                var xmlElement4 = xmlDocument.CreateElement("KPJH");
                xmlElement4.InnerText = TaxCardInstance.Machine.ToString();
                xmlElement2.AppendChild(xmlElement4);
                var xmlElement5 = xmlDocument.CreateElement("SBBH");
                xmlElement5.InnerText = TaxCardInstance.GetInvControlNum();
                xmlElement2.AppendChild(xmlElement5);
                var xmlElement6 = xmlDocument.CreateElement("DCBB");
                xmlElement6.InnerText = TaxCardInstance.StateInfo.DriverVersion;
                xmlElement2.AppendChild(xmlElement6);
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException ex)
            {
                loger.Error(ex.Message);
                ExceptionHandler.HandleError(ex);
                result = null;
            }
            catch (Exception ex2)
            {
                loger.Error(ex2.Message);
                ExceptionHandler.HandleError(ex2);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 增票可申领发票种类查询，纳税人识别号放在business/body下
        /// </summary>
        public static XmlDocument CreateZCAvailableListInput()
        {
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                var newChild = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(newChild);
                var xmlElement = xmlDocument.CreateElement("business");
                xmlDocument.AppendChild(xmlElement);
                var xmlElement2 = xmlDocument.CreateElement("body");
                xmlElement.AppendChild(xmlElement2);
                var xmlElement3 = xmlDocument.CreateElement("nsrsbh");
                xmlElement3.InnerText = TaxCardInstance.TaxCode;
                xmlElement2.AppendChild(xmlElement3);
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException ex)
            {
                loger.Error(ex.Message);
                ExceptionHandler.HandleError(ex);
                result = null;
            }
            catch (Exception ex2)
            {
                loger.Error(ex2.Message);
                ExceptionHandler.HandleError(ex2);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Builds the request that returns an unused invoice batch. The device fields come from the
        /// tax card, and the batch fields come from volumeInfo under THJS. Returns null on any
        /// failure.
        /// </summary>
        public static XmlDocument CreateReturnInput(UnlockInvoice volumeInfo, int buffVersion)
        {
            XmlDocument result;
            try
            {
                var xmlDocument = new XmlDocument();
                var newChild = xmlDocument.CreateXmlDeclaration("1.0", "GBK", null);
                xmlDocument.PreserveWhitespace = false;
                xmlDocument.AppendChild(newChild);
                var xmlElement = xmlDocument.CreateElement("FPXT");
                xmlDocument.AppendChild(xmlElement);
                var xmlElement2 = xmlDocument.CreateElement("INPUT");
                xmlElement.AppendChild(xmlElement2);
                var xmlElement3 = xmlDocument.CreateElement("TYPE");
                xmlElement3.InnerText = "1";
                xmlElement2.AppendChild(xmlElement3);
                var xmlElement4 = xmlDocument.CreateElement("PROTOCOL");
                // This is the same buffVersion that ParseReturnOutput later uses to pick the
                // device call, so both calls must be given the same value.
                xmlElement4.InnerText = buffVersion.ToString();
                xmlElement2.AppendChild(xmlElement4);
                var xmlElement5 = xmlDocument.CreateElement("NSRSBH");
                xmlElement5.InnerText = TaxCardInstance.TaxCode;
                xmlElement2.AppendChild(xmlElement5);
                var xmlElement6 = xmlDocument.CreateElement("KPJH");
                xmlElement6.InnerText = TaxCardInstance.Machine.ToString();
                xmlElement2.AppendChild(xmlElement6);
                var xmlElement7 = xmlDocument.CreateElement("SBBH");
                xmlElement7.InnerText = TaxCardInstance.GetInvControlNum();
                xmlElement2.AppendChild(xmlElement7);
                var xmlElement8 = xmlDocument.CreateElement("DCBB");
                xmlElement8.InnerText = TaxCardInstance.StateInfo.DriverVersion;
                xmlElement2.AppendChild(xmlElement8);
                var xmlElement9 = xmlDocument.CreateElement("HASH");
                xmlElement9.InnerText = DownloadCommon.GetDecimalStr(TaxCardInstance.Get9BitHashTaxCode());
                xmlElement2.AppendChild(xmlElement9);
                var xmlElement10 = xmlDocument.CreateElement("YSSH");
                xmlElement10.InnerText = TaxCardInstance.CompressCode;
                xmlElement2.AppendChild(xmlElement10);
                var xmlElement11 = xmlDocument.CreateElement("CZLX");
                xmlElement11.InnerText = "F3";
                xmlElement2.AppendChild(xmlElement11);
                var xmlElement12 = xmlDocument.CreateElement("THJS");
                xmlElement2.AppendChild(xmlElement12);
                var xmlElement13 = xmlDocument.CreateElement("FPZL");
                xmlElement13.InnerText = volumeInfo.Kind.ToString();
                xmlElement12.AppendChild(xmlElement13);
                var xmlElement14 = xmlDocument.CreateElement("LBDM");
                xmlElement14.InnerText = volumeInfo.TypeCode;
                xmlElement12.AppendChild(xmlElement14);
                var xmlElement15 = xmlDocument.CreateElement("QSHM");
                // The start number is padded to eight digits, so "123" is sent as "00000123".
                // Longer values are sent unchanged.
                xmlElement15.InnerText = volumeInfo.Number.PadLeft(8, '0');
                xmlElement12.AppendChild(xmlElement15);
                var xmlElement16 = xmlDocument.CreateElement("FPFS");
                xmlElement16.InnerText = volumeInfo.Count.ToString();
                xmlElement12.AppendChild(xmlElement16);
                var xmlElement17 = xmlDocument.CreateElement("FLAG");
                // A null Buffer makes ToBase64String throw, so the method returns null.
                xmlElement17.InnerText = Convert.ToBase64String(volumeInfo.Buffer);
                xmlElement12.AppendChild(xmlElement17);
                xmlDocument.PreserveWhitespace = true;
                result = xmlDocument;
            }
            catch (BaseException ex)
            {
                loger.Error(ex.Message);
                ExceptionHandler.HandleError(ex);
                result = null;
            }
            catch (Exception ex2)
            {
                loger.Error(ex2.Message);
                ExceptionHandler.HandleError(ex2);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns true only when CODE is "0000" and ZGLX is "CTAIS2.0" or "JS". Only then is the
        /// reply saved to AdminType.xml under cofPath. A missing CODE or ZGLX node throws a
        /// NullReferenceException, because this method has no catch.
        /// </summary>
        public static bool ParseGetAdminTypeOutput(XmlDocument doc)
        {
            var xmlNode = doc.SelectSingleNode("//CODE");
            doc.SelectSingleNode("//MESS");
            if (xmlNode.InnerText.Equals("0000"))
            {
                var innerText = doc.SelectSingleNode("//ZGLX").InnerText;
                if (innerText.Equals("CTAIS2.0") || innerText.Equals("JS"))
                {
                    doc.Save(ShareVariables.cofPath + "\\AdminType.xml");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes the returned confirmation to the tax card. isDeviceError is true only when the
        /// card call reports a nonzero RetCode; a service error code or an exception gives false.
        /// msg holds MESS, the card ErrCode, or the exception message.
        /// </summary>
        public static bool ParseReturnOutput(XmlDocument doc, int buffVersion, out bool isDeviceError, out string msg)
        {
            bool result;
            try
            {
                var invVolumeApp = new InvVolumeApp();
                var xmlNode = doc.SelectSingleNode("//CODE");
                var xmlNode2 = doc.SelectSingleNode("//MESS");
                if (!xmlNode.InnerText.Equals("0000"))
                {
                    isDeviceError = false;
                    msg = xmlNode2.InnerText;
                    result = false;
                }
                else
                {
                    var xmlNode3 = doc.SelectSingleNode("//FPJJSMW");
                    var array = Convert.FromBase64String(xmlNode3.InnerText);
                    // buffVersion 1 takes the extended-confirm call, and 0 takes the sub-result
                    // write. Any other value calls neither, and the result then rests on whatever
                    // RetCode the card already holds.
                    if (1 == buffVersion)
                    {
                        TaxCardInstance.NRetInvExtInvConfirm(ExtInvType.ExtremeInvConfirm, array, array.Length);
                    }
                    else if (buffVersion == 0)
                    {
                        TaxCardInstance.NRetInvWriteSubResult(array);
                    }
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
            catch (BaseException ex)
            {
                loger.Error(ex.Message);
                ExceptionHandler.HandleError(ex);
                isDeviceError = false;
                msg = ex.Message;
                result = false;
            }
            catch (Exception ex2)
            {
                loger.Error(ex2.Message);
                ExceptionHandler.HandleError(ex2);
                isDeviceError = false;
                msg = ex2.Message;
                result = false;
            }
            return result;
        }
    }
}
