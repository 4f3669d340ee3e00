using Aisino.Framework.Dao;
using System;
using System.Collections.Generic;
using Aisino.Framework.Plugin.Core.Https;
using System.Xml;
using Aisino.Framework.Plugin.Core;
using System.Collections;
using Aisino.FTaxBase;


namespace calnoro.HZXXB
{
    /// <summary>
    /// Withdraws a red-letter information sheet: a local check first, then the authority request,
    /// then the local status update.
    /// </summary>
    public class RedInformationSheetService
    {
        /// <summary>
        /// 撤销红字信息表
        /// </summary>
        public string HandleRevokeRequest(string xml)
        {
            try
            {
                string sqbh = string.Empty;
                string xxbbh = string.Empty;
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external entities and DTDs are not fetched while the input is
                // loaded.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);
                // Expects an INPUT root with SQBH and XXBBH children. A missing node throws, and
                // the catch returns that as text.
                XmlNode nodes = xmlDoc.SelectSingleNode("INPUT");
                XmlNode sqbhNode = nodes.SelectSingleNode("SQBH"); sqbh = sqbhNode.InnerText;
                XmlNode xxbbhNode = nodes.SelectSingleNode("XXBBH"); xxbbh = xxbbhNode.InnerText;
                // The authority is contacted only after the local check passes.
                if (!CanRevoke(sqbh))
                {
                    return "不能撤销该编号红字信息表";
                }
                return GetResultCancelRedInformationSheet(sqbh, xxbbh);

            }
            catch (Exception error)
            {
                // Every outcome, including failures, comes back as a message string, so callers
                // can tell success only by its text.
                return error.ToString();
            }
        }


        /// <summary>
        /// 根据申请编号撤销红字信息表
        /// </summary>
        private string GetResultCancelRedInformationSheet(string sqdh, string xxbbh)
        {
            string recvMsg = "";
            // A nonzero code means the send itself failed, and the raw reply is reported as is.
            int returnCode = HttpsSender.SendMsg("0054", this.CancelRedInformationSheet(xxbbh).InnerXml, ref recvMsg);
            if (returnCode != 0)
            {
                return "局端返回：" + recvMsg;
            }
            else
            {
                XmlDocument xmlRes;
                XmlElement bodyRes;
                XmlNode nodeTyxxRes, nodeCode, nodeMsg;
                xmlRes = new XmlDocument();
                xmlRes.XmlResolver = null;
                xmlRes.LoadXml(recvMsg);
                // The reply must contain body/tyxx/returncode and returnmsg.
                bodyRes = xmlRes.DocumentElement.SelectSingleNode("body") as XmlElement;
                nodeTyxxRes = bodyRes.SelectSingleNode("tyxx");
                nodeCode = nodeTyxxRes.SelectSingleNode("returncode");
                nodeMsg = nodeTyxxRes.SelectSingleNode("returnmsg");
                // Only "00" counts as accepted, and the local status changes only after the
                // authority has accepted.
                if (nodeCode.InnerText == "00")
                {
                    bool isok = SetRevokeStatus(sqdh, "TZD0082");
                    if (isok)
                    {
                        return "红字信息表撤销成功！";
                    }
                    else
                    {
                        // Here the authority has accepted the withdrawal but the local record was
                        // not updated.
                        return "红字信息表撤销本地失败！";
                    }
                }
                else
                {
                    string codeMess = "CODE:" + nodeCode.InnerText + "，" + "MESS:" + nodeMsg.InnerText;
                    return "红字信息表撤销失败：" + codeMess;
                }
            }
        }

        /// <summary>
        /// 撤销红字信息表
        /// </summary>
        public XmlDocument CancelRedInformationSheet(string xxbbh)
        {
            XmlDocument xmlDocres = new XmlDocument();
            try
            {
                TaxCard taxcard = TaxCardFactory.CreateTaxCard();
                // InnerXml, which is what gets sent, includes this gbk declaration.
                xmlDocres.AppendChild(xmlDocres.CreateXmlDeclaration("1.0", "gbk", ""));
                XmlElement xeBussiness = xmlDocres.CreateElement("business");
                xmlDocres.AppendChild(xeBussiness);
                xeBussiness.SetAttribute("comment", "红字信息表撤销");
                xeBussiness.SetAttribute("id", "GGFW_HZXXBCX");
                xeBussiness.SetAttribute("jkbbh", "1.0");
                XmlElement xeBodyReq = xmlDocres.CreateElement("body");
                xeBussiness.AppendChild(xeBodyReq);
                XmlElement xeTyxxReq = xmlDocres.CreateElement("tyxx");
                xeBodyReq.AppendChild(xeTyxxReq);
                XmlElement xeNsrsbh = xmlDocres.CreateElement("nsrsbh");
                xeNsrsbh.InnerText = taxcard.TaxCode;
                xeTyxxReq.AppendChild(xeNsrsbh);
                xeNsrsbh = xmlDocres.CreateElement("sbbh");
                xeNsrsbh.InnerText = taxcard.GetInvControlNum();
                xeTyxxReq.AppendChild(xeNsrsbh);
                xeNsrsbh = xmlDocres.CreateElement("sblx");
                xeNsrsbh.InnerText = "10";
                xeTyxxReq.AppendChild(xeNsrsbh);
                // rjlx and rjxh are sent as empty elements.
                xeNsrsbh = xmlDocres.CreateElement("rjlx");
                xeTyxxReq.AppendChild(xeNsrsbh);
                xeNsrsbh = xmlDocres.CreateElement("rjxh");
                xeTyxxReq.AppendChild(xeNsrsbh);
                XmlElement nodeYwxx = xmlDocres.CreateElement("ywxx");
                xeBodyReq.AppendChild(nodeYwxx);
                XmlElement xeHzxxbbh = xmlDocres.CreateElement("hzxxbbh");
                xeHzxxbbh.InnerText = xxbbh;
                nodeYwxx.AppendChild(xeHzxxbbh);

            }
            catch (Exception)
            { throw; }
            return xmlDocres;
        }     

        /// <summary>
        /// Both queries reuse this dictionary and clear it first, so calls on one instance must not
        /// overlap.
        /// </summary>
        IBaseDAO baseDao = BaseDAOFactory.GetBaseDAOSQLite();
        Dictionary<string, object> dict = new Dictionary<string, object>();

        /// <summary>
        /// Withdrawal is allowed only when the first row's SQDH value parses to 0; a failed or
        /// empty query refuses it.
        /// </summary>
        public bool CanRevoke(string sqdh)
        {
            ArrayList list = null;
            try
            {
                this.dict.Clear();
                this.dict.Add("HZTZDH", sqdh);
                list = this.baseDao.querySQL("aisino.Fwkp.Hzfp.QuerySQDHFromXXFP", this.dict);
            }
            catch (BaseException be)
            {
                ExceptionHandler.HandleError(be);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleError(e);
            }
            // A failed or empty query refuses the withdrawal.
            if (list == null || list.Count == 0)
            {
                return false;
            }
            Dictionary<string, object> row = list[0] as Dictionary<string, object>;
            int jSQDH = int.Parse(row["SQDH"].ToString());
            return jSQDH == 0;
        }

        /// <summary>
        /// 设置红字信息表撤销状态
        /// </summary>
        public bool SetRevokeStatus(string sqdh, string xxbzt)
        {
            int num;
            try
            {
                this.dict.Clear();
                this.dict.Add("SQDH", sqdh);
                this.dict.Add("XXBZT", xxbzt);
                num = this.baseDao.updateSQL("aisino.Fwkp.Hzfp.SetRevokeStatus", this.dict);
            }
            catch (BaseException be)
            {
                ExceptionHandler.HandleError(be);
                return false;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleError(e);
                return false;
            }
            // True only when at least one row changed; an unmatched SQDH yields false.
            if (num > 0)
            {
                return true;
            }
            return false;
        }




    }
}
