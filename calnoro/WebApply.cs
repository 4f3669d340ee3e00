/*
 * Runs a Windows Forms dialog that requests invoice stock online through two channels, one
 * exchanging FPXT documents and one exchanging business/body documents. The constructor reads the
 * card's per-kind rights into cardAuthorization, fills the ID kind list and loads any cached lists
 * of requestable kinds. StartApply then refreshes those lists online through UpdateAuthorization,
 * selects the requested kind with CheckType, builds and sends the request, and returns either the
 * reply XML or a 9999 error document. Both list parsers write into the shared invTypes table and
 * webAuthorization array. The selection handler copies the chosen row's code and limit into two
 * labels that the request builders read, so a row must be selected before a request is built. An
 * agent mode, fixed at construction, sends a stored handler name and ID instead of the form's
 * values.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using Aisino.Framework.Plugin.Core;
using Aisino.Framework.Plugin.Core.Util;
using Aisino.Framework.Plugin.Core.Https;
using log4net;
using Aisino.Framework.Plugin.Core.Controls;
using System.IO;

namespace calnoro
{
    /// <summary>
    /// A Form whose controls are all created in code; besides the constructor, StartApply is the
    /// only public method, and it returns XML text in every case instead of throwing.
    /// </summary>
    public class WebApply : Form
    {
        /// <summary>
        /// Set only in the constructor, from ApplyAdmin.ApplyAdminCheck; when true, both request
        /// builders send the three stored executive fields instead of reading the form's controls.
        /// </summary>
        private bool isJS = false;//代理员参数状态
        /// <summary>
        /// Created once when the type is first used and shared by every instance;
        /// InitializeCardAuthorization, the two channel checks and both request builders all read
        /// it.
        /// </summary>
        public static Aisino.FTaxBase.TaxCard TaxCardInstance = TaxCardFactory.CreateTaxCard();
        /// <summary>
        /// These three are filled from properties only in agent mode and stay empty otherwise; an
        /// empty kind makes the builders derive the ID kind code from the selected ID kind row.
        /// </summary>
        private string excutiveIDKind = string.Empty;//交接员证件类型
        private string excutiveIDNum = string.Empty;//交接员身份证
        private string excutiveName = string.Empty;//交接员姓名
        /// <summary>
        /// Holds part [0] of the selected invTypes value, written by
        /// cmb_InvType_SelectedIndexChanged and sent as FPZLDM or fpzl_dm.
        /// </summary>
        private AisinoLBL lbl_TypeCode; //发票种类代表
        /// <summary>
        /// Holds part [1] of the selected value, the limit field of the row.
        /// </summary>
        private AisinoLBL lbl_Limit;     //发票限量
        /// <summary>
        /// Each row has key, the display name, and value, the string code;limit;kind built by the
        /// list parsers; the two columns are added in the constructor before any row is written.
        /// </summary>
        private DataTable invTypes = new DataTable();//发票种类列表
        private TextBoxRegex rtxt_IDNum; //身份证号；
        private ComboBox cmb_IDKind;     //证件类型
        /// <summary>
        /// Bound to invTypes; its SelectedValue is split on ';' by CheckType, both builders and the
        /// selection handler.
        /// </summary>
        private ComboBox cmb_InvType;    //发票种类代码
        private AisinoTXT txt_Name;      //经办人姓名
        private ILog loger = LogUtil.GetLogger<WebApply>();//定义

        /// <summary>
        /// Slot i is the card's right for the kind MapIndex2TypeName(i) names, in the same slot
        /// order as mapCode2Index; filled once in the constructor.
        /// </summary>
        private bool[] cardAuthorization = new bool[7];//卡授权代码
        /// <summary>
        /// The same seven slots, set true by the list parsers for each kind an online or cached
        /// reply lists, and reset to all false before each refresh.
        /// </summary>
        private bool[] webAuthorization = new bool[7];//网络授权

        /// <summary>
        /// Maps the kind code of a list reply (FPZL or fplx_dm) to a slot 0–6 of the two rights
        /// arrays; a code missing from it makes the parser throw and return false.
        /// </summary>
        Dictionary<string, int> mapCode2Index = new Dictionary<string, int>();//代码转换为序号
        /// <summary>
        /// Path.Combine with "Bin\" leaves a trailing separator. Besides the check at construction,
        /// this folder holds the cached list replies HxAvailableListOutput.xml and
        /// ZcAvailableListOutput.xml and their -Update copies.
        /// </summary>
        string cofPath = Path.Combine(PropertyUtil.GetValue("MAIN_PATH"), @"Bin\");//applyadmin程序的配置文件地址
        public WebApply()
        {
            // The check runs before any control exists; its result becomes isJS only after
            // InitializeZjCMB has bound the ID kind list, because the agent branch below sets
            // cmb_IDKind.SelectedIndex.
            bool isjsStatus = ApplyAdmin.ApplyAdminCheck(cofPath);
            // The order matters: Initialize creates the labels and text boxes, the card rights and
            // code map must exist before any list reply is parsed, and InitializeComponent creates
            // both combo boxes that InitializeZjCMB and InitializeTypeAvailable bind.
            Initialize();
            InitializeCardAuthorization();
            InitializeWebAuthorization();
            InitializeMapCode2Index();
            InitializeComponent();
            InitializeZjCMB();
            // Nothing later in the class changes isJS, so the mode chosen here holds for every
            // StartApply call on this instance.
            isJS = isjsStatus;
            if (isjsStatus)//开启代理员模式
            {
                // An empty stored name or number leaves its control untouched, and an empty kind
                // skips the switch below, so the ID kind list keeps its current selection.
                excutiveName = PropertyUtil.GetValue("Aisino.Fwkp.Fplygl.WLSL_5.ExcutiveName");
                excutiveIDKind = PropertyUtil.GetValue("Aisino.Fwkp.Fplygl.WLSL_5.ExcutiveIDKind");
                excutiveIDNum = PropertyUtil.GetValue("Aisino.Fwkp.Fplygl.WLSL_5.ExcutiveIDNum");
                if (!string.IsNullOrEmpty(excutiveIDNum))
                {
                    rtxt_IDNum.Text = excutiveIDNum;
                }
                if (!string.IsNullOrEmpty(excutiveName))
                {
                    txt_Name.Text = excutiveName;
                }
                if (!string.IsNullOrEmpty(excutiveIDKind))
                {
                    // The stored kind picks a row of the ID kind table: "201" selects row 0, "227"
                    // row 1, "202" row 2, and any other non-empty value row 3. The builders use
                    // the reverse of this map only when no kind is stored.
                    switch (excutiveIDKind)
                    {
                        case "201":
                            {
                                cmb_IDKind.SelectedIndex = 0;
                                break;
                            }
                        case "202":
                            {
                                cmb_IDKind.SelectedIndex = 2;
                                break;
                            }
                        case "227":
                            {
                                cmb_IDKind.SelectedIndex = 1;
                                break;
                            }
                        default:
                            {
                                cmb_IDKind.SelectedIndex = 3;
                                break;
                            }
                    }
                }
            }
            else//正常申领模式下
            {
                // Outside agent mode only the name is pre-filled, from the login user name with an
                // empty default; the ID kind and number are read from the controls at send time.
                txt_Name.Text = PropertyUtil.GetValue("Login_UserName","");
            }

            #region 初始化invType
            // The columns must exist before InitializeTypeAvailable runs, since its parsers write
            // key and value into new rows.
            invTypes.Columns.Add("key");
            invTypes.Columns.Add("value");
            // Loads only cached replies from disk; no request is sent while the form is being
            // built.
            InitializeTypeAvailable();
            #endregion
        }
        
        /// <summary>
        /// 初始化变量对象
        /// </summary>
        private void Initialize()
        {
            // These four controls are created here and not in InitializeComponent; the two labels
            // carry the selected row's code and limit from the selection handler to the request
            // builders.
            lbl_TypeCode = new AisinoLBL();
            lbl_Limit = new AisinoLBL();
            rtxt_IDNum = new TextBoxRegex();
            txt_Name = new AisinoTXT();

        }

        /// <summary>
        /// Fills the code-to-slot map once; a second call would throw on the duplicate keys, which
        /// the catch only logs.
        /// </summary>
        private void InitializeMapCode2Index()
        {
            try
            {
                // The slot numbers are shared with both rights arrays and MapIndex2TypeName; the
                // keys are the kind codes that list replies carry.
                mapCode2Index.Add("0", 0);//增值税专用发票
                mapCode2Index.Add("2", 1);//增值税普通发票
                mapCode2Index.Add("005", 2);//机动车/二手车销售发票
                mapCode2Index.Add("009", 3);//货物运输业增值税专用发票
                mapCode2Index.Add("025", 4);//增值税普通发票(卷票)
                mapCode2Index.Add("026", 5);//增值税电子普通发票
                mapCode2Index.Add("006",6);//二手车
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
            }

        }
        /// <summary>
        /// 初始化卡票种授权编号
        /// </summary>
        private void InitializeCardAuthorization()
        {
            //卡返回的授权类型是bool类型
            //0 专用发票/代开发票、2 普通发票、5 机动车、6 二手车、9 货运、12卷式普通发票；
            try
            {
                // The slot order matches mapCode2Index and MapIndex2TypeName, so
                // CompareCardWebAuthorization can compare the arrays slot by slot. If reading the
                // card throws, the remaining slots keep their default false.
                cardAuthorization[0] = TaxCardInstance.QYLX.ISZYFP;
                cardAuthorization[1] = TaxCardInstance.QYLX.ISPTFP;
                cardAuthorization[2] = TaxCardInstance.QYLX.ISJDC;
                cardAuthorization[3] = TaxCardInstance.QYLX.ISHY;
                cardAuthorization[4] = TaxCardInstance.QYLX.ISPTFPJSP;
                cardAuthorization[5] = TaxCardInstance.QYLX.ISPTFPDZ;
                cardAuthorization[6] = TaxCardInstance.QYLX.ISESC;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
            }

        }
        /// <summary>
        /// 初始化证件类型列表
        /// </summary>
        private void InitializeZjCMB()
        {
            try
            {
                // The rows go in display order 0–3, the order that the constructor's switch and
                // the builders' SelectedIndex switches count on. Through ValueMember, the list
                // yields "10", "20", "30" or "90", which is sent as the ID kind outside agent
                // mode.
                DataTable dt = new DataTable();
                dt.Columns.Add("key");
                dt.Columns.Add("value");
                DataRow zjRow = dt.NewRow();
                zjRow["key"] = "身份证";
                zjRow["value"] = "10";
                dt.Rows.Add(zjRow);
                zjRow = dt.NewRow();
                zjRow["key"] = "护照";
                zjRow["value"] = "20";
                dt.Rows.Add(zjRow);
                zjRow = dt.NewRow();
                zjRow["key"] = "军官证";
                zjRow["value"] = "30";
                dt.Rows.Add(zjRow);
                zjRow = dt.NewRow();
                zjRow["key"] = "其他证件";
                zjRow["value"] = "90";
                dt.Rows.Add(zjRow);
                cmb_IDKind.ValueMember = "value";
                cmb_IDKind.DisplayMember = "key";
                cmb_IDKind.DataSource = dt;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
            }

        }
        /// <summary>
        /// 开始网络申领
        /// </summary>
        /// <param name="str">实体字符串</param>
        /// <returns></returns>
        public string StartApply(string str)
        {
            try
            {
                // The list of kinds is refreshed from the network before every request, so
                // CheckType sees current rows. UpdateAuthorization handles its own errors, so a
                // failed refresh does not stop the request; it only leaves fewer rows or the
                // cached ones.
                UpdateAuthorization();//更新可申领发票
                loger.Info("更新票种");
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(str);
                // The input must have a root INPUT element with TYPE and SLSL children. Malformed
                // XML or a missing node throws, and the outer catch turns that into a 9999 reply
                // with an empty message.
                XmlNode nodeinput = doc.SelectSingleNode("INPUT");
                XmlNode nodetype = nodeinput.SelectSingleNode("TYPE");
                string type = nodetype.InnerText;
                XmlNode nodenum = nodeinput.SelectSingleNode("SLSL");
                string num = nodenum.InnerText;//申领数量
                // CheckType also selects the matching row, which through the selection handler
                // sets lbl_TypeCode; the builders below depend on that selection.
                bool chType = CheckType(type);
                if (!chType)
                {
                    loger.Info("类型初始化错误");
                    return CreateReturnXML("领票类型拉取错误");
                }

                // The rewrite comes after CheckType, so "1" is still matched by its own keyword
                // "2008"; from here on it is routed and compared as "2".
                if (type == "1")//如果是货运类型
                    type = "2";
                // WebInterface picks the channel from the type code. A type that is neither leaves
                // res at 0 and sendMsg empty, so no request is sent and the empty text flows into
                // the steps below.
                bool isHxApply = WebInterface.IsHxInvType(type);
                bool isZcApply = WebInterface.IsZcInvType(type);
                int res = 0;//返回请求发票结果 0为正常
                string sendMsg = string.Empty;
                XmlDocument inDoc;
                if (isHxApply)
                {
                    loger.Info("类型1");
                    inDoc = CreateHXApplyInput(num);
                    // Message code 0021 carries the FPXT request. If the builder returned null
                    // after an exception, reading InnerXml throws and the outer catch answers with
                    // an empty 9999 reply.
                    res = HttpsSender.SendMsg("0021", inDoc.InnerXml, ref sendMsg);//请求分配
                }
                else if (isZcApply)
                {
                    loger.Info("类型2");
                    inDoc = CreateZCApplyInput(num);
                    // Message code 0024 carries the business/body request.
                    res = HttpsSender.SendMsg("0024", inDoc.InnerXml, ref sendMsg);//卷票和电子票
                }
                // A nonzero result from HttpsSender means the send failed; sendMsg then holds the
                // error text, which becomes the MESS of a 9999 reply.
                if (res != 0)
                {
                    loger.Error(sendMsg);
                    return CreateReturnXML(sendMsg);
                }
                // The reply is parsed only to decide success. On success the parsed serial number
                // is discarded, and the caller gets the raw reply text.
                if (isHxApply)
                {
                    XmlDocument outDoc = new XmlDocument();
                    outDoc.LoadXml(sendMsg);
                    string msg_xh = string.Empty;
                    if (!ParseHXApplyOutput(outDoc, out msg_xh))
                        return CreateReturnXML(msg_xh);

                }
                else if (isZcApply)
                {
                    XmlDocument outDoc = new XmlDocument();
                    outDoc.LoadXml(sendMsg);
                    string msg_xh = string.Empty;
                    if (!ParseZCApplyOutput(outDoc, out msg_xh))
                    {
                        loger.Error(msg_xh);
                        return CreateReturnXML(msg_xh);
                    }
                }
                // Only type "026" has its business/body reply rewritten into the FPXT layout by
                // ChangeReturnXML; every other successful reply is returned unchanged.
                if (type == "026")//如果为电子普通发票
                    return ChangeReturnXML(sendMsg);
                return sendMsg;
            }
            catch (Exception ex)
            {
                // Any exception the helpers do not handle, such as malformed reply XML in LoadXml,
                // ends here.
                loger.Error(ex.ToString());
                return CreateReturnXML(string.Empty);
            }
        }
        /// <summary>
        /// Finds the first list item whose display text holds the keyword for the type: "2" matches
        /// "2016", "1" matches "2008", "026" matches "电子普通发票". Any other type has no keyword and
        /// matches the item whose kind code (part [2] of its value) equals the type.
        /// </summary>
        private bool CheckType(string type)
        {
            // With no rows, StartApply reports a type error without sending anything.
            if (cmb_InvType.Items.Count == 0)
            {
                return false;
            }
            string keyword = string.Empty;
            if (type == "2")
                keyword = "2016";
            else if (type == "1")
                keyword = "2008";
            else if (type == "026")
                keyword = "电子普通发票";
            bool flag = false;
            for (int i = 0; i < cmb_InvType.Items.Count; i++)
            {
                string itemStr = cmb_InvType.GetItemText(cmb_InvType.Items[i]);
                // Part [2] of value is the kind code the parser copied from FPZL or fplx_dm.
                // Example: type "009" has no keyword, so a row whose value ends in ";009" matches;
                // type "2" instead matches the first row whose display name contains "2016",
                // whatever its kind.
                string itemKind = ((DataRowView)cmb_InvType.Items[i])["value"].ToString().Split(';')[2];
                if (keyword == string.Empty ? itemKind == type : itemStr.Contains(keyword))
                {
                    // Setting SelectedIndex raises SelectedIndexChanged, which copies this row's
                    // code and limit into the labels the builders read; only the first match is
                    // used.
                    cmb_InvType.SelectedIndex = i;
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// 生成返回申领XML
        /// </summary>
        /// <param name="mess"></param>
        /// <returns></returns>
        private string CreateReturnXML(string mess)
        {
            // Every failure reply has the same shape: FPXT/OUTPUT with CODE 9999, MESS holding the
            // message, and an empty DATA. InnerXml includes the GBK declaration as text only; the
            // returned string is an ordinary .NET string.
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "GBK", null);
            doc.PreserveWhitespace = false;
            doc.AppendChild(xmldecl);
            XmlElement elt_FPXT = doc.CreateElement("FPXT");
            doc.AppendChild(elt_FPXT);
            //OUTPUT
            XmlElement elt_OUTPUT = doc.CreateElement("OUTPUT");
            elt_FPXT.AppendChild(elt_OUTPUT);
            XmlElement elt_CODE = doc.CreateElement("CODE");
            elt_CODE.InnerText = "9999";
            elt_OUTPUT.AppendChild(elt_CODE);
            XmlElement elt_MESS = doc.CreateElement("MESS");
            elt_MESS.InnerText = mess;
            elt_OUTPUT.AppendChild(elt_MESS);
            XmlElement elt_DATA = doc.CreateElement("DATA");
            elt_DATA.InnerText = "";
            elt_OUTPUT.AppendChild(elt_DATA);
            return doc.InnerXml;
        }
        /// <summary>
        /// 转换电子普通发票返回值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private string ChangeReturnXML(string xml)
        {
            // These defaults survive when parsing stops early: code stays "00" and mess keeps the
            // conversion-error text, so unparsable input yields SQZT "0" with that message.
            string mess = "解析转换错误";
            string code = "00";
            string id = string.Empty;
            // Nodes are read in order, and the empty catch stops at the first missing one while
            // keeping the values read before it. Example: a body with returnCode and returnMessage
            // but no slxh gives those two values and an empty SLXH.
            try
            {
                XmlDocument oldDoc = new XmlDocument();
                oldDoc.LoadXml(xml);
                XmlNode nodebs = oldDoc.SelectSingleNode("business");
                XmlNode nodeb = nodebs.SelectSingleNode("body");
                XmlNode nodecode = nodeb.SelectSingleNode("returnCode");
                code = nodecode.InnerText;
                XmlNode nodemess = nodeb.SelectSingleNode("returnMessage");
                mess = nodemess.InnerText;
                XmlNode nodeId = nodeb.SelectSingleNode("slxh");
                id = nodeId.InnerText;
            }
            catch
            {
            }
            // The output copies the FPXT layout: OUTPUT with CODE, MESS and DATA, where DATA holds
            // one SLXX element whose FPZL and FPZLDM are left empty.
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "GBK", null);
            doc.PreserveWhitespace = false;
            doc.AppendChild(xmldecl);
            XmlElement elt_FPXT = doc.CreateElement("FPXT");
            doc.AppendChild(elt_FPXT);
            //OUTPUT
            XmlElement elt_OUTPUT = doc.CreateElement("OUTPUT");
            elt_FPXT.AppendChild(elt_OUTPUT);
            XmlElement elt_CODE = doc.CreateElement("CODE");
            // CODE is always "0000" here; the outcome of the application is carried by SQZT in
            // DATA/SLXX instead.
            elt_CODE.InnerText = "0000";
            elt_OUTPUT.AppendChild(elt_CODE);
            XmlElement elt_MESS = doc.CreateElement("MESS");
            elt_MESS.InnerText = mess;
            elt_OUTPUT.AppendChild(elt_MESS);
            XmlElement elt_DATA = doc.CreateElement("DATA");
            elt_DATA.InnerText = "";
            elt_OUTPUT.AppendChild(elt_DATA);
            //ITEMS
            XmlElement elt_slxx = doc.CreateElement("SLXX");
            elt_slxx.InnerText = "";
            elt_DATA.AppendChild(elt_slxx);
            XmlElement elt_fpzl = doc.CreateElement("FPZL");
            elt_fpzl.InnerText = "";
            elt_slxx.AppendChild(elt_fpzl);
            XmlElement elt_fpzldm = doc.CreateElement("FPZLDM");
            elt_fpzldm.InnerText = "";
            elt_slxx.AppendChild(elt_fpzldm);
            XmlElement elt_sqzt = doc.CreateElement("SQZT");
            // Only returnCode "00" counts as accepted. Any other code, such as "01", gives SQZT
            // "2", and ZTMS repeats the message in either case.
            if (code == "00")
                elt_sqzt.InnerText = "0";//申请中
            else
                elt_sqzt.InnerText = "2";//申请失败
            elt_slxx.AppendChild(elt_sqzt);
            XmlElement elt_ztms = doc.CreateElement("ZTMS");
            elt_ztms.InnerText = mess;
            elt_slxx.AppendChild(elt_ztms);
            XmlElement elt_slxh = doc.CreateElement("SLXH");
            elt_slxh.InnerText = id;
            elt_slxx.AppendChild(elt_slxh);
            return doc.InnerXml;
        }
        /// <summary>
        /// 按照SPEC_Hx构造分配申领发票输入内容
        /// </summary>
        /// <param name="slsl">申领数量</param>
        /// <returns>XmlDocument</returns>
        private XmlDocument CreateHXApplyInput(string slsl)
        {
            try
            {
                // Builds FPXT/INPUT with the card's tax code, machine number, control number and
                // driver version, then one FPSL group for the selected kind. Without a selected
                // row, SelectedValue is null, the split below throws, and the method logs the
                // error and returns null.
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "GBK", null);
                doc.PreserveWhitespace = false;
                doc.AppendChild(xmldecl);
                XmlElement elt_FPXT = doc.CreateElement("FPXT");
                doc.AppendChild(elt_FPXT);
                //INPUT
                XmlElement elt_INPUT = doc.CreateElement("INPUT");
                elt_FPXT.AppendChild(elt_INPUT);
                XmlElement elt_NSRSBH = doc.CreateElement("NSRSBH");
                elt_NSRSBH.InnerText = TaxCardInstance.TaxCode;
                elt_INPUT.AppendChild(elt_NSRSBH);
                XmlElement elt_KPJH = doc.CreateElement("KPJH");
                elt_KPJH.InnerText = TaxCardInstance.Machine.ToString();
                elt_INPUT.AppendChild(elt_KPJH);
                XmlElement elt_SBBH = doc.CreateElement("SBBH");
                elt_SBBH.InnerText = TaxCardInstance.GetInvControlNum();
                elt_INPUT.AppendChild(elt_SBBH);
                XmlElement elt_DCBB = doc.CreateElement("DCBB");
                elt_DCBB.InnerText = TaxCardInstance.StateInfo.DriverVersion;
                elt_INPUT.AppendChild(elt_DCBB);
                XmlElement elt_FPSL = doc.CreateElement("FPSL");
                elt_INPUT.AppendChild(elt_FPSL);
                XmlElement elt_FPZL = doc.CreateElement("FPZL");
                // FPZL is part [2] and FPZLDM below is part [0] of the same row, the latter
                // through lbl_TypeCode, so both come from the row CheckType selected.
                elt_FPZL.InnerText = cmb_InvType.SelectedValue.ToString().Split(';')[2];
                elt_FPSL.AppendChild(elt_FPZL);
                XmlElement elt_FPZLDM = doc.CreateElement("FPZLDM");
                elt_FPZLDM.InnerText = lbl_TypeCode.Text;
                elt_FPSL.AppendChild(elt_FPZLDM);
                XmlElement elt_SLSL = doc.CreateElement("SLSL");
                elt_SLSL.InnerText = slsl;
                elt_FPSL.AppendChild(elt_SLSL);
                XmlElement elt_ZJLX = doc.CreateElement("ZJLX");
                // In agent mode the stored fields are sent as they are, even when empty; the
                // form's ID number box and name field are not read.
                if (isJS)
                {
                    if (!string.IsNullOrEmpty(excutiveIDKind))
                    {
                        elt_ZJLX.InnerText = excutiveIDKind;
                    }
                    else
                    {
                        // When no kind is stored, the code is picked by the selected row of the
                        // ID kind table, as the constructor maps it: 0 gives "201", 1 gives "227",
                        // 2 gives "202". Any other row leaves ZJLX empty.
                        switch (cmb_IDKind.SelectedIndex)
                        {
                            case 0:
                                {
                                    elt_ZJLX.InnerText = "201";
                                    break;
                                }
                            case 1:
                                {
                                    elt_ZJLX.InnerText = "227";
                                    break;
                                }
                            case 2:
                                {
                                    elt_ZJLX.InnerText = "202";
                                    break;
                                }
                        }

                    }

                }
                else
                {
                    // Outside agent mode the bound value of the ID kind list is sent: "10", "20",
                    // "30" or "90" for rows 0 to 3.
                    elt_ZJLX.InnerText = cmb_IDKind.SelectedValue.ToString();

                }

                elt_FPSL.AppendChild(elt_ZJLX);
                XmlElement elt_ZJHM = doc.CreateElement("ZJHM");
                if (isJS)
                {
                    elt_ZJHM.InnerText = excutiveIDNum;
                }
                else
                {
                    elt_ZJHM.InnerText = rtxt_IDNum.Text;
                }
                elt_FPSL.AppendChild(elt_ZJHM);
                XmlElement elt_JBRXM = doc.CreateElement("JBRXM");
                if (isJS)
                {
                    elt_JBRXM.InnerText = excutiveName;
                }
                else
                {
                    elt_JBRXM.InnerText = txt_Name.Text;
                }
                elt_FPSL.AppendChild(elt_JBRXM);
                // SLFS is fixed at "1", while SLSM and PSXX are sent empty.
                XmlElement elt_SLFS = doc.CreateElement("SLFS");
                elt_SLFS.InnerText = "1";
                elt_FPSL.AppendChild(elt_SLFS);
                XmlElement elt_SLSM = doc.CreateElement("SLSM");
                elt_SLSM.InnerText = string.Empty;
                elt_FPSL.AppendChild(elt_SLSM);
                XmlElement elt_PSXX = doc.CreateElement("PSXX");
                elt_FPSL.AppendChild(elt_PSXX);

                doc.PreserveWhitespace = true;
                return doc;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                // A null return makes StartApply's InnerXml call throw, which ends in an empty
                // 9999 reply.
                return null;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                return null;
            }


        }
        /// <summary>
        /// 组装增值税发票申领输入报文内容
        /// </summary>
        /// <param name="slsl">申领数量</param>
        /// <returns>XmlDocument</returns>
        private XmlDocument CreateZCApplyInput(string slsl)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "GBK", null);
                doc.PreserveWhitespace = false;
                doc.AppendChild(xmldecl);
                // Builds the business/body request under a root with id fp_sl and a comment
                // attribute. Its fields differ from the FPXT request: ph takes the control number,
                // slsj and lpfs are added, and the machine number and driver version are not sent.
                XmlElement xe_business = doc.CreateElement("business");
                xe_business.SetAttribute("id", "fp_sl");
                xe_business.SetAttribute("comment", "发票申领");
                doc.AppendChild(xe_business);
                XmlElement xe_body = doc.CreateElement("body");
                xe_business.AppendChild(xe_body);
                XmlElement xe_nsrsbh = doc.CreateElement("nsrsbh");
                xe_nsrsbh.InnerText = TaxCardInstance.TaxCode;
                xe_body.AppendChild(xe_nsrsbh);
                XmlElement xe_ph = doc.CreateElement("ph");
                xe_ph.InnerText = TaxCardInstance.GetInvControlNum();
                xe_body.AppendChild(xe_ph);
                XmlElement xe_fplx_dm = doc.CreateElement("fplx_dm");
                // Unlike the FPXT builder, a missing selection does not throw here; it is logged,
                // fplx_dm is left empty, and fpzl_dm takes whatever lbl_TypeCode holds.
                if (cmb_InvType.SelectedValue != null)
                {
                    xe_fplx_dm.InnerText = cmb_InvType.SelectedValue.ToString().Split(';')[2];
                }
                else
                {
                    loger.Error("发票类型代码为空");
                }
                xe_body.AppendChild(xe_fplx_dm);
                XmlElement xe_slsl = doc.CreateElement("slsl");
                xe_slsl.InnerText = slsl;
                xe_body.AppendChild(xe_slsl);
                XmlElement xe_slsj = doc.CreateElement("slsj");
                // Uses the card's clock, not the PC's, formatted as 14 digits with a 24-hour hour
                // field.
                xe_slsj.InnerText = TaxCardInstance.TaxClock.ToString("yyyyMMddHHmmss");
                xe_body.AppendChild(xe_slsj);
                XmlElement xe_fpzl_dm = doc.CreateElement("fpzl_dm");
                xe_fpzl_dm.InnerText = lbl_TypeCode.Text;
                xe_body.AppendChild(xe_fpzl_dm);
                XmlElement xe_zjlx = doc.CreateElement("zjlx");
                // The ID kind, number and name follow the same agent-mode rules as the FPXT
                // builder.
                if (isJS)
                {
                    if (!string.IsNullOrEmpty(excutiveIDKind))
                    {
                        xe_zjlx.InnerText = excutiveIDKind;
                    }
                    else
                    {
                        switch (cmb_IDKind.SelectedIndex)
                        {
                            case 0:
                                {
                                    xe_zjlx.InnerText = "201";
                                    break;
                                }
                            case 1:
                                {
                                    xe_zjlx.InnerText = "227";
                                    break;
                                }
                            case 2:
                                {
                                    xe_zjlx.InnerText = "202";
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    xe_zjlx.InnerText = cmb_IDKind.SelectedValue.ToString();
                }

                xe_body.AppendChild(xe_zjlx);
                XmlElement xe_zjhm = doc.CreateElement("zjhm");
                if (isJS)
                {
                    xe_zjhm.InnerText = excutiveIDNum;
                }
                else
                {
                    xe_zjhm.InnerText = rtxt_IDNum.Text;
                }
                xe_body.AppendChild(xe_zjhm);
                XmlElement xe_jbrxm = doc.CreateElement("jbrxm");
                if (isJS)
                {
                    xe_jbrxm.InnerText = excutiveName;
                }
                else
                {
                    xe_jbrxm.InnerText = txt_Name.Text;
                }
                xe_body.AppendChild(xe_jbrxm);
                XmlElement xe_slsm = doc.CreateElement("slsm");
                xe_slsm.InnerText = "";
                xe_body.AppendChild(xe_slsm);
                XmlElement xe_lpfs = doc.CreateElement("lpfs");
                xe_lpfs.InnerText = "1";
                xe_body.AppendChild(xe_lpfs);
                doc.PreserveWhitespace = true;
                return doc;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                return null;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                return null;
            }

        }
        /// <summary>
        /// 解析和信响应报文
        /// </summary>
        /// <param name="doc">返回包</param>
        /// <param name="msg_xh">申领序号</param>
        /// <returns></returns>
        private bool ParseHXApplyOutput(XmlDocument doc, out string msg_xh)
        {
            try
            {
                // The // paths match the first CODE, MESS and SLXH anywhere in the reply. Only
                // CODE "0000" is success; any other code returns false with MESS as the message,
                // and a missing node throws and returns the exception text. Unlike the ZC parsers,
                // errors here are only logged and not passed to ExceptionHandler.
                XmlNode nodecode = doc.SelectSingleNode("//CODE");
                XmlNode nodemess = doc.SelectSingleNode("//MESS");
                if (nodecode.InnerText.Equals("0000"))
                {
                    XmlNode nodexh = doc.SelectSingleNode("//SLXH");
                    msg_xh = nodexh.InnerText;
                    return true;
                }
                else
                {
                    msg_xh = nodemess.InnerText;
                    return false;
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                msg_xh = be.Message;
                return false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                msg_xh = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 更新当前网络授权信息
        /// </summary>
        private void UpdateAuthorization()
        {
            try
            {

                // Rights and rows are reset first, so afterwards they hold only what this refresh
                // or its cached fallbacks produced, with the FPXT rows ahead of the business/body
                // rows.
                InitializeWebAuthorization();
                invTypes.Clear();
                // The FPXT list is requested only when the card holds a right in slot 0 or 1.
                if (IsHxAuthoration())
                {
                    XmlDocument inDoc = WebInterface.CreateHXAvailableListInput();
                    string sendMsg = string.Empty;
                    // Message code 0023 requests the FPXT list of requestable kinds.
                    int res = HttpsSender.SendMsg("0023", inDoc.InnerXml, ref sendMsg);
                    // If sending fails, the last cached reply, if any, is parsed instead, so the
                    // list reflects the previous successful refresh.
                    if (res != 0)
                    {
                        loger.Error(sendMsg);
                        if (File.Exists(cofPath + "\\HxAvailableListOutput.xml"))
                        {
                            XmlDocument outDoc = new XmlDocument();
                            outDoc.Load(cofPath + "\\HxAvailableListOutput.xml");
                            string msg = string.Empty;
                            ParseHXAvailableListOutput(outDoc, out msg);
                        }
                    }
                    else
                    {
                        XmlDocument outDoc = new XmlDocument();
                        outDoc.LoadXml(sendMsg);
                        // The raw reply is written to the -Update file before it is parsed, and
                        // that file is deleted below once parsing and any fallback are done.
                        outDoc.Save(cofPath + "\\HxAvailableListOutput-Update.xml");
                        string msg = string.Empty;
                        if (!ParseHXAvailableListOutput(outDoc, out msg))
                        {
                            loger.Error(msg);
                            if (File.Exists(cofPath + "\\HxAvailableListOutput.xml"))
                            {
                                XmlDocument odoc = new XmlDocument();
                                odoc.Load(cofPath + "\\HxAvailableListOutput.xml");
                                string err = string.Empty;
                                // A failed parse may already have added rows and rights before it
                                // stopped; they are dropped so the cached reply replaces them.
                                invTypes.Clear();
                                InitializeWebAuthorization();
                                ParseHXAvailableListOutput(odoc, out err);
                            }
                        }
                        else
                        {
                            // Only a reply that parsed without error replaces the cache, so a
                            // failed parse leaves the last good list on disk.
                            outDoc.Save(cofPath + "\\HxAvailableListOutput.xml");
                        }
                        if (File.Exists(cofPath + "\\HxAvailableListOutput-Update.xml"))
                        {
                            File.Delete(cofPath + "\\HxAvailableListOutput-Update.xml");
                        }
                    }
                }
                else
                {
                    // Without FPXT rights, any cached FPXT list is deleted, so neither a later
                    // send failure nor the next construction can restore those kinds.
                    if (File.Exists(cofPath + "\\HxAvailableListOutput.xml"))
                        File.Delete(cofPath + "\\HxAvailableListOutput.xml");//删除已有存量可用发票信息
                }

                // The business/body list is requested, with message code 0026, when the card holds
                // any right in slots 2 to 6; this section mirrors the FPXT one.
                if (IsZcAuthoration())
                {
                    XmlDocument inDoc = WebInterface.CreateZCAvailableListInput();
                    string sendMsg = string.Empty;
                    int res = HttpsSender.SendMsg("0026", inDoc.InnerXml, ref sendMsg);
                    if (res != 0)
                    {
                        loger.Error(sendMsg);
                        if (File.Exists(cofPath + "\\ZcAvailableListOutput.xml"))
                        {
                            XmlDocument outDoc = new XmlDocument();
                            outDoc.Load(cofPath + "\\ZcAvailableListOutput.xml");
                            string msg = string.Empty;
                            ParseZCAvailableListOutput(outDoc, out msg);
                        }
                    }
                    else
                    {
                        XmlDocument outDoc = new XmlDocument();
                        outDoc.LoadXml(sendMsg);
                        outDoc.Save(cofPath + "\\ZcAvailableListOutput-Update.xml");
                        string msg = string.Empty;
                        // The row count and a copy of the rights are taken before parsing.
                        // Example: with 2 FPXT rows, a parse that adds 1 row and then fails has
                        // row 2 removed below, and the copied rights are put back before the cache
                        // is parsed.
                        int hxRows = invTypes.Rows.Count;
                        bool[] hxRights = (bool[])webAuthorization.Clone();
                        if (!ParseZCAvailableListOutput(outDoc, out msg))
                        {
                            loger.Error(msg);
                            if (File.Exists(cofPath + "\\ZcAvailableListOutput.xml"))
                            {
                                // As for HX, the rows and rights the failed parse added are dropped
                                // so the cached reply replaces them.
                                while (invTypes.Rows.Count > hxRows)
                                    invTypes.Rows.RemoveAt(hxRows);
                                webAuthorization = hxRights;
                                XmlDocument outDoc2 = new XmlDocument();
                                outDoc2.Load(cofPath + "\\ZcAvailableListOutput.xml");
                                string msg2 = string.Empty;
                                ParseZCAvailableListOutput(outDoc2, out msg2);
                            }
                        }
                        else
                        {
                            outDoc.Save(cofPath + "\\ZcAvailableListOutput.xml");
                        }
                        if (File.Exists(cofPath + "\\ZcAvailableListOutput-Update.xml"))
                        {
                            File.Delete(cofPath + "\\ZcAvailableListOutput-Update.xml");
                        }
                    }
                }
                else
                {
                    if (File.Exists(cofPath + "\\ZcAvailableListOutput.xml"))
                        File.Delete(cofPath + "\\ZcAvailableListOutput.xml");//删除已有存量可用发票信息
                }
                // If both sections produced no rows, the combo box is not rebound and the mismatch
                // check is skipped.
                if (invTypes != null && invTypes.Rows.Count > 0)
                {
                    cmb_InvType.DataSource = null;
                    cmb_InvType.ValueMember = "value";
                    cmb_InvType.DisplayMember = "key";
                    cmb_InvType.DataSource = invTypes;
                    // Row 0 becomes the selection until CheckType picks the requested row.
                    cmb_InvType.SelectedIndex = 0;
                    List<string> cardMore = null, cardLess = null;
                    // A mismatch between the card and the online rights is shown to the user here,
                    // but only logged when the list loads at construction; the lists of differing
                    // kinds go unused.
                    bool res = CompareCardWebAuthorization(out cardMore, out cardLess);
                    if (res)
                    {
                        MessageManager.ShowMsgBox("授权与核定不一致");
                    }
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);

            }
        }
        private void InitializeWebAuthorization()
        {
            // Seven is the length of both rights arrays.
            for (int i = 0; i < 7; i++)
            {
                webAuthorization[i] = false;
            }
        }
        private void InitializeTypeAvailable()
        {
            try
            {
                // Reads the cached replies only, under the same card-right tests as
                // UpdateAuthorization; a missing file leaves that channel without rows.
                if (IsHxAuthoration())
                {
                    if (File.Exists(cofPath + "HxAvailableListOutput.xml"))
                    {
                        XmlDocument outDoc = new XmlDocument();
                        outDoc.Load(cofPath + "\\HxAvailableListOutput.xml");
                        string msg = string.Empty;
                        ParseHXAvailableListOutput(outDoc, out msg);
                    }
                }
                if (IsZcAuthoration())
                {
                    if (File.Exists(cofPath + "\\ZcAvailableListOutput.xml"))
                    {
                        XmlDocument outDoc = new XmlDocument();
                        outDoc.Load(cofPath + "\\ZcAvailableListOutput.xml");
                        string msg = string.Empty;
                        ParseZCAvailableListOutput(outDoc, out msg);
                    }
                }
                // Unlike UpdateAuthorization, this first binding does not reset DataSource, and a
                // rights mismatch is only logged.
                if (invTypes != null && invTypes.Rows.Count > 0)
                {
                    cmb_InvType.ValueMember = "value";
                    cmb_InvType.DisplayMember = "key";
                    cmb_InvType.DataSource = invTypes;
                    cmb_InvType.SelectedIndex = 0;
                    List<string> cardMore = null, cardLess = null;
                    bool res = CompareCardWebAuthorization(out cardMore, out cardLess);
                    if (res)
                    {
                        loger.Error("授权与核定不一致");
                    }
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);

            }
        }
        /// <summary>
        /// 比较申领授权与网上授权并输出
        /// </summary>
        /// <param name="cardMore"></param>
        /// <param name="cardLess"></param>
        /// <returns></returns>
        private bool CompareCardWebAuthorization(out List<string> cardMore, out List<string> cardLess)
        {
            try
            {
                List<string> showCardMore = new List<string>();//卡内授权比网上授权多出的发票
                List<string> showCardLess = new List<string>();//卡内授权比网上授权少的发票
                // XOR keeps only the slots where card and online rights differ. Example: if card
                // slot 4 is true and online slot 4 is false, "增值税普通发票(卷票)" goes to cardMore; the
                // reverse puts it in cardLess.
                for (int i = 0; i < 7; i++)
                {
                    if (cardAuthorization[i] ^ webAuthorization[i])
                    {
                        if (cardAuthorization[i])
                        {
                            showCardMore.Add(MapIndex2TypeName(i));
                        }
                        else
                        {
                            showCardLess.Add(MapIndex2TypeName(i));
                        }
                    }
                }
                cardMore = showCardMore;
                cardLess = showCardLess;
                // True means at least one slot differs; on an exception both lists are null and
                // the result is false.
                if (showCardMore.Count > 0 || showCardLess.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                cardMore = null;
                cardLess = null;
                return false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                cardMore = null;
                cardLess = null;
                return false;
            }
        }
        /// <summary>
        /// 标签映射序号名称
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string MapIndex2TypeName(int index)
        {
            try
            {
                // Names follow the slot order of mapCode2Index, and an index outside 0–6 gives the
                // unknown-kind name.
                switch (index)
                {
                    case 0:return "增值税专用发票";
                    case 1:return "增值税普通发票";
                    case 2:return "机动车销售统一发票";
                    case 3:return "货物运输业增值税专用发票";
                    case 4:return "增值税普通发票(卷票)";
                    case 5:return "增值税电子普通发票";
                    case 6:return "二手车销售统一发票";
                    default: return "未知类型发票";
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                return string.Empty;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                return string.Empty;
            }
        }
        /// <summary>
        /// 解析可申领报文
        /// </summary>
        /// <param name="doc">返回包</param>
        /// <param name="msg">错误信息</param>
        /// <returns></returns>
        private bool ParseZCAvailableListOutput(XmlDocument doc, out string msg)
        {
            try
            {
                // Only returnCode "00" is success; otherwise returnMessage is returned and no rows
                // are added. A missing returnCode node throws, and the exception is logged, passed
                // to ExceptionHandler and returned as the message.
                XmlNode nodecode = doc.SelectSingleNode("//returnCode");
                XmlNode nodemess = doc.SelectSingleNode("//returnMessage");
                if (nodecode.InnerText.Equals("00"))
                {
                    #region 解析body
                    XmlNodeList nodesPZC = doc.SelectNodes("//group");
                    foreach (XmlNode nodepzc in nodesPZC)
                    {
                        // Each group yields one row. An absent fplx_dm throws, as does a code that
                        // is not a key of mapCode2Index; in both cases the rows and rights from
                        // earlier groups stay in place.
                        string invKind = nodepzc.SelectSingleNode("fplx_dm").InnerText;
                        webAuthorization[mapCode2Index[invKind]] = true;
                        DataRow newrow = invTypes.NewRow();
                        XmlNodeList childlist = nodepzc.ChildNodes;
                        string invKindName = string.Empty;
                        string invCode = string.Empty;
                        string invLimit = string.Empty;
                        // Child order does not matter; an absent fpzl_mc, fpzl_dm or mcfpxe leaves
                        // that field empty.
                        foreach (XmlNode childlistItem in childlist)
                        {
                            if (childlistItem.Name.Equals("fpzl_mc"))
                            {
                                invKindName = childlistItem.InnerText;
                            }
                            else if (childlistItem.Name.Equals("fpzl_dm"))
                            {
                                invCode = childlistItem.InnerText;
                            }
                            else if (childlistItem.Name.Equals("mcfpxe"))
                            {
                                invLimit = childlistItem.InnerText;
                            }
                        }
                        newrow["key"] = invKindName;
                        // The value packs three fields for the later ';' splits: [0] code, [1]
                        // limit, [2] kind. Example: fpzl_dm "A", mcfpxe "50" and fplx_dm "026"
                        // give "A;50;026" and set slot 5.
                        newrow["value"] = invCode + ";" + invLimit + ";" + invKind;
                        invTypes.Rows.Add(newrow);
                    }
                    #endregion

                    msg = string.Empty;
                    return true;
                }
                else
                {
                    msg = nodemess.InnerText;
                    return false;
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                msg = be.Message;
                return false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                msg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 解析可申领报文
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ParseHXAvailableListOutput(XmlDocument doc, out string msg)
        {
            try
            {
                XmlNode nodecode = doc.SelectSingleNode("//CODE");
                XmlNode nodemess = doc.SelectSingleNode("//MESS");
                if (nodecode.InnerText.Equals("0000"))
                {
                    #region 解析body
                    // Builds the same row layout as ParseZCAvailableListOutput from the FPXT
                    // reply: each PZHDXX element gives one row with FPZL as the kind, FPZLMC as
                    // the name, FPZLDM as the code and MCFPXE as the limit, and CODE "0000" marks
                    // success.
                    XmlNodeList nodesPZC = doc.SelectNodes("//PZHDXX");

                    foreach (XmlNode nodepzc in nodesPZC)
                    {
                        string invKind = nodepzc.SelectSingleNode("FPZL").InnerText;
                        // Two elements of the same kind give two rows, while the slot simply stays
                        // true.
                        webAuthorization[mapCode2Index[invKind]] = true;
                        DataRow newrow = invTypes.NewRow();
                        XmlNodeList childlist = nodepzc.ChildNodes;
                        string invKindName = string.Empty;
                        string invCode = string.Empty;
                        string invLimit = string.Empty;

                        foreach (XmlNode childlistItem in childlist)
                        {
                            if (childlistItem.Name.Equals("FPZLMC"))
                            {
                                invKindName = childlistItem.InnerText;
                            }
                            else if (childlistItem.Name.Equals("FPZLDM"))
                            {
                                invCode = childlistItem.InnerText;
                            }
                            else if (childlistItem.Name.Equals("MCFPXE"))
                            {
                                invLimit = childlistItem.InnerText;
                            }
                        }
                        newrow["key"] = invKindName;
                        newrow["value"] = invCode + ";" + invLimit + ";" + invKind;
                        invTypes.Rows.Add(newrow);
                    }
                    #endregion

                    msg = string.Empty;
                    return true;
                }
                else
                {
                    msg = nodemess.InnerText;
                    return false;
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                msg = be.Message;
                return false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                msg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 解析增票申领响应报文
        /// </summary>
        /// <param name="doc">返回包</param>
        /// <param name="msg_xh">申领序号</param>
        /// <returns></returns>
        private bool ParseZCApplyOutput(XmlDocument doc, out string msg_xh)
        {
            try
            {
                // Only returnCode "00" is success, and slxh is then the output; for any other
                // code, returnMessage is returned.
                XmlNode nodecode = doc.SelectSingleNode("//returnCode");
                XmlNode nodemess = doc.SelectSingleNode("//returnMessage");
                if (nodecode.InnerText.Equals("00"))
                {

                    XmlNode nodexh = doc.SelectSingleNode("//slxh");
                    msg_xh = nodexh.InnerText;
                    return true;
                }
                else
                {
                    msg_xh = nodemess.InnerText;
                    return false;
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
                msg_xh = be.Message;
                return false;
            }
            catch (Exception e)
            {
                loger.Error(e.Message);
                ExceptionHandler.HandleError(e);
                msg_xh = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 是否具有和信授权
        /// </summary>
        /// <returns></returns>
        private bool IsHxAuthoration()
        {
            // Slots 0 and 1 of the card rights enable the FPXT channel, and IsZcAuthoration covers
            // the other five, so each card right falls under exactly one channel.
            return TaxCardInstance.QYLX.ISPTFP || TaxCardInstance.QYLX.ISZYFP;
        }
        /// <summary>
        /// 是否具有增票授权
        /// </summary>
        /// <returns></returns>
        private bool IsZcAuthoration()
        {
            return TaxCardInstance.QYLX.ISJDC || TaxCardInstance.QYLX.ISHY || TaxCardInstance.QYLX.ISPTFPJSP || TaxCardInstance.QYLX.ISPTFPDZ || TaxCardInstance.QYLX.ISESC;
        }

        /// <summary>
        /// Creates only the two combo boxes and wires the selection handler, so it must run before
        /// anything binds or selects cmb_InvType; InitializeZjCMB binds the ID kind list
        /// afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebApply));
            this.cmb_IDKind = new System.Windows.Forms.ComboBox();
            this.cmb_InvType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cmb_IDKind
            // 
            this.cmb_IDKind.FormattingEnabled = true;
            this.cmb_IDKind.Items.AddRange(new object[] {
            "专用发票",
            "废旧物质"});
            this.cmb_IDKind.Location = new System.Drawing.Point(256, 29);
            this.cmb_IDKind.Name = "cmb_IDKind";
            this.cmb_IDKind.Size = new System.Drawing.Size(121, 20);
            this.cmb_IDKind.TabIndex = 0;
            // 
            // cmb_InvType
            // 
            this.cmb_InvType.FormattingEnabled = true;
            this.cmb_InvType.Location = new System.Drawing.Point(46, 28);
            this.cmb_InvType.Name = "cmb_InvType";
            this.cmb_InvType.Size = new System.Drawing.Size(121, 20);
            this.cmb_InvType.TabIndex = 1;
            this.cmb_InvType.SelectedIndexChanged += new System.EventHandler(this.cmb_InvType_SelectedIndexChanged);
            // 
            // WebApply
            // 
            this.Controls.Add(this.cmb_InvType);
            this.Controls.Add(this.cmb_IDKind);
            this.Name = "WebApply";
            this.ResumeLayout(false);

        }

        private void cmb_InvType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when no row is selected, and both labels are then cleared.
                if (cmb_InvType.SelectedIndex >= 0)
                {
                    // Uses parts [0] and [1] of the code;limit;kind value; CheckType and the
                    // builders read part [2] directly.
                    string[] invTypeInfo = cmb_InvType.SelectedValue.ToString().Split(';');
                    lbl_TypeCode.Text = invTypeInfo[0];
                    lbl_Limit.Text = invTypeInfo[1];
                }
                else
                {
                    lbl_TypeCode.Text = string.Empty;
                    lbl_Limit.Text = string.Empty;
                }
            }
            catch (BaseException be)
            {
                loger.Error(be.Message);
                ExceptionHandler.HandleError(be);
            }
            catch (System.Exception em)
            {
                loger.Error(em.Message);
                ExceptionHandler.HandleError(em);
            }

        }
    }
}
