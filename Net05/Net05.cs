using calnoro;
using calnoro.HZXXB;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Net05
{
    [ComVisible(true)]
    [Guid("4E07FDFF-CEDE-4F8C-BC61-FBFA25289243")]
    [ProgId("Net05")]    
    public class Net05 : Form, INetClass
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);  // find特定的窗口

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(
            int hWnd,                // 目标窗口的句柄
            int Msg,
            int wParam,
            IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        private static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);

        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        public static extern IntPtr GetWindowThreadProcessId(IntPtr hwnd, ref int lpdwProcessId);

        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(
            IntPtr hWnd,
            System.Text.StringBuilder lpString,
            int nMaxCount);

        private delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);

        //获取dll文件：abc.dll
        [DllImport("abc.dll")]
        public static extern IntPtr fun1();
        [DllImport("abc.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr fun2(ref int len);//将dll文件读取到内存文件长度

        public string Respon(string[] paras)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class2");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("Write");
                object[] p = { paras };
                object o = objMethod.Invoke(obj, p);
                return o.ToString();
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return string.Empty;
            }
        }

        public string Resp(int paras)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class4");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("Write");
                object[] p = { paras };
                object o = objMethod.Invoke(obj, p);
                return o.ToString();
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// 作废发票前读取fpdm fphm 
        /// 根据这个写发票作废信息
        /// </summary>
        /// <param name="fplx"></param>
        /// <param name="zyFplx"></param>
        /// <param name="fpPath"></param>
        /// <param name="bfPath"></param>
        /// <param name="hxPath"></param>
        /// <param name="inter"></param>
        /// <param name="isStart"></param>
        /// <returns></returns>
        public string ResponseW(string fplx, string zyFplx, string fpPath, string bfPath, string hxPath, string inter, bool isStart = true)
        {
            try
            {
                string strReturn = "OK";
                string dllPath = Assembly.GetExecutingAssembly().Location;
                AutoImportSettings settings = new AutoImportSettings();
                object result = settings.Write(fplx, zyFplx, fpPath, bfPath, hxPath, inter, dllPath, isStart);
                GC.Collect();
                if (null == result)
                {
                    return strReturn;
                }
                else
                {
                    return result.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return "false";
            }
        }

        /// <summary>
        /// 作废发票后写出作票信息
        /// 根据这个写发票状态信息
        /// </summary>
        /// <param name="paramw"></param>
        /// <returns></returns>
        public string[] ResponseWr(string[] paramw)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class3");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("Write");
                object[] p = { paramw };
                object o = objMethod.Invoke(obj, p);
                return o as string[];
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// 导出发票信息
        /// </summary>
        /// <returns></returns>
        public string ResponseWri()
        {
            try
            {
                Type type = AssT.GetType("nuoT.Class1");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("Write");
                object o = objMethod.Invoke(obj, null);
                return o.ToString();
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// 发票受理方式--暂用系统设置
        /// </summary>
        /// <param name="fpsl"></param>
        public string FPSL(string fpsl)
        {
            try
            {
                WebApply wValue = new WebApply();
                return wValue.StartApply(fpsl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                Log.WriteLog(ex.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// 写入纳税人识别号
        /// </summary>
        /// <param name="fpsl"></param> 
        public string Respo(string fpsl)
        {
            try
            {
                Type type = AssT.GetType("nuoT.FPLG.Class1");
                object obj = Activator.CreateInstance(type);
                string s = Assembly.GetExecutingAssembly().Location.ToString();
                MethodInfo objMethod = obj.GetType().GetMethod("Respon");
                object[] p = { fpsl, s };
                object o = objMethod.Invoke(obj, p);
                return o.ToString();
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return string.Empty;
            }
        }


        /// <summary>
        /// 开启设备商自动导入
        /// </summary>
        /// <param name="fplx"></param>
        /// <returns></returns>
        public string StartAutoImport(string fplx)
        {
            return string.Empty;
        }

        /// <summary>
        /// 开启设备商导入
        /// </summary>
        /// <param name="fplx"></param>
        /// <returns></returns>
        public string StartSingleImport(string fplx)
        {
            return string.Empty;
        }
        public string ExitAutoImport()
        {
            return string.Empty;
        }

        /// <summary>
        /// 参数依次为：txtDRPath、txtBFPath、txtHXPath、txtInterval
        /// </summary>
        /// <param name="fplx"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public string SetAutoImport(string fplx, string[] para)
        {
            try
            {
                if (assemblyFptk == null || assemblyBusiness == null)
                {
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (Assembly ass in assemblies)
                    {
                        string assName = ass.FullName;
                        if (assName.Contains("Aisino.Fwkp.Fptk,"))
                        {
                            assemblyFptk = ass;
                        }
                        if (assName.Contains("Aisino.Fwkp.BusinessObject"))
                        {
                            assemblyBusiness = ass;
                        }
                    }
                }

                Type fplxType = assemblyBusiness.GetType("Aisino.Fwkp.BusinessObject.FPLX");
                object objFplxType = Enum.Parse(fplxType, fplx, true);
                Type typeImportSet = assemblyFptk.GetType("Aisino.Fwkp.Fptk.Form.ImportSet");
                object objImportSet = Activator.CreateInstance(typeImportSet, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { objFplxType }, null);
                TextBox txtDRPath = (TextBox)typeImportSet.GetField("txtDRPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objImportSet);
                txtDRPath.Text = para[0];
                TextBox txtBFPath = (TextBox)typeImportSet.GetField("txtBFPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objImportSet);
                txtBFPath.Text = para[1];
                TextBox txtHXPath = (TextBox)typeImportSet.GetField("txtHXPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objImportSet);
                txtHXPath.Text = para[2];
                TextBox txtInterval = (TextBox)typeImportSet.GetField("txtInterval", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objImportSet);
                txtInterval.Text = para[3];
                MethodInfo objMethod = typeImportSet.GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                object[] p = { new object(), new EventArgs() };
                objMethod.Invoke(objImportSet, p);
                return "导入路径设置成功";
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        IntPtr GetIntPtr(string proName, string titleNameA, string titleNameB)
        {
            Process[] pro = Process.GetProcessesByName(proName);
            if (pro.Length > 0)
            {
                if (!pro[0].MainWindowTitle.Contains(titleNameA) && !pro[0].MainWindowTitle.Contains(titleNameB))
                {
                    IntPtr ptr = IntPtr.Zero;
                    int pId = 0;
                    EnumWindows(new WNDENUMPROC(delegate(IntPtr hWnd, int lParam)
                    {
                        if (!IsWindowVisible(hWnd))
                        {
                            return true;
                        }
                        GetWindowThreadProcessId(hWnd, ref pId);
                        if (pId == pro[0].Id)
                        {
                            StringBuilder title = new StringBuilder(512);
                            GetWindowText(hWnd, title, title.Capacity);
                            if (title.ToString().Contains(titleNameA) || title.ToString().Contains(titleNameB))
                            {
                                ptr = hWnd;
                                return false;
                            }
                        }
                        return true;
                    }), 0);
                    return ptr;
                }
                return pro[0].MainWindowHandle;
            }
            else
            {
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// 用户点考虑使用税控设备完成开票的方案可以调用这个方法让票据交换引擎自动收票
        /// 参数依次为：
        ///     发票类型代码
        ///     导入路径
        ///     备份路径
        ///     回写路径
        ///     使用导入轮询(轮询间隔)
        /// 例如：
        ///<Dataset>
        ///<FPLX>026</FPLX> 
        ///<DRpath>D:/Test/test4/in</DRpath> 
        ///<BFpath>D:/Test/test4/bk</BFpath> 
        ///<HXpath>D:/Test</HXpath> 
        ///<UsePolling>False</UsePolling> 
        ///<Interval>5</Interval> 
        ///</Dataset>
        /// </summary>
        /// <returns></returns> 
        public string MonitorDzFp()
        {
            return string.Empty;
        }


        IntPtr GetIntPtr(string proName)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// 获取主窗体对话框
        /// </summary>
        public string GetTaxInfo()
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class4");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("GetTaxInfo");
                object o = objMethod.Invoke(obj, null);
                return o.ToString();
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return string.Empty;
            }
        }

        //新增接口
        public bool Respons(string password)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class7");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("Write");
                object o = objMethod.Invoke(obj, new object[] { password });
                if (o.ToString() == "true")
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return false;
            }
        }
        public bool MoveS(string pa, string pb, string pw)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class8");
                string s = Assembly.GetExecutingAssembly().Location.ToString();
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("MoveS");
                object o = objMethod.Invoke(obj, new object[] { pa, pb, s, pw });
                if (o.ToString() == "True")
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return false;
            }
        }

        public bool Login(string pwa, string pwb)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class6");
                object obj = Activator.CreateInstance(type);
                System.Reflection.MethodInfo[] me = obj.GetType().GetMethods();
                MethodInfo objMethod = obj.GetType().GetMethod("Login");
                object r = objMethod.Invoke(obj, new object[] { pwa, pwb });
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 红字信息表查询
        /// pname = 用户名、
        /// pwd = 密码、
        /// zzjgdm = 总局机构代码
        /// zzjgmc = 总机构名称
        /// logfile = 日志文件路径
        /// 查询结果Message,参数顺序"kpy                  ,slxx                :tzdbh     ,rzshzt:kprq     ,hjje        ,hjse        ,if(gfmc=0,'个人' ,gfmc):gfmc ,xfmc     ,spyj:hzywbchyy,tzdbh     ,cljdhszt   ,bsqzzt    ,cljd
        /// 
        /// 总局机构代码和总局机构名称没有机构代码对照表暂时不进行查询
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public string Hzxxbcx(string para)
        {
            try
            {
                return new RedInformationSheetService().HandleRevokeRequest(para);
            }
            catch (Exception ex)
            {
                return (ex.InnerException ?? ex).ToString();
            }
        }

        //先放右边发票信息
        public bool ResponseWrit(string[] para)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class3");
                object obj = Activator.CreateInstance(type);
                System.Reflection.MethodInfo[] helrr = obj.GetType().GetMethods();
                MethodInfo objMethod = obj.GetType().GetMethod("eWrite");
                object o = objMethod.Invoke(obj, new object[] { para[0], para[1] });
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return false;
            }
        }
        public void Response()
        {
            TestXMl();
        }
        private string TestXMl()
        {
            XmlDocument xmldoc = new XmlDocument();
            //创建类型声明节点   
            XmlNode node = xmldoc.CreateXmlDeclaration("1.0", "GBK", null);
            xmldoc.AppendChild(node);
            //创建根节点   
            xmldoc.PreserveWhitespace = false;
            XmlElement root = xmldoc.CreateElement("INPUT");
            xmldoc.AppendChild(root);

            XmlElement xe1 = xmldoc.CreateElement("TYPE");
            xe1.InnerText = "026";
            root.AppendChild(xe1);

            XmlElement xe33 = xmldoc.CreateElement("SLSL");
            xe33.InnerText = "10";
            root.AppendChild(xe33);

            return xmldoc.InnerXml;
        }


        /// <summary>
        /// 写E的信息
        /// </summary>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <returns></returns>
        public bool WriteE(string fpdm, string fphm)
        {
            try
            {
                Type type = Assabc.GetType("nuo.Class3");
                object obj = Activator.CreateInstance(type);
                MethodInfo objMethod = obj.GetType().GetMethod("WriteE");
                object[] p = { fpdm, fphm };
                object o = objMethod.Invoke(obj, p);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #region 版本升级2.2.X用
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TaxInfoCom
            // 
            this.Name = "TaxInfoCom";
            this.ResumeLayout(false);

        }

        public Assembly Assabc
        {
            get
            {
                if (myAss == null)
                {
                    lock (objectLock)
                    {
                        if (myAss == null)
                        {
                            try
                            {
                                int length = 1;
                                IntPtr getMyDll = fun2(ref length);
                                byte[] ReadDllInfo = new byte[length];
                                Marshal.Copy(getMyDll, ReadDllInfo, 0, length);
                                return Assembly.Load(ReadDllInfo);

                            }
                            catch (Exception ee)
                            {
                                Log.WriteLog(ee.ToString());
                                return null;
                            }
                        }
                    }



                }
                return myAss;
            }
            set
            {
                myAss = value;
            }
        }
        public Assembly AssT
        {
            get
            {
                if (asst == null)
                {
                    lock (objectLock)
                    {
                        if (asst == null)
                        {
                            try
                            {
                                int length = 2;
                                IntPtr getMyDll = fun2(ref length);
                                byte[] ReadDllInfo = new byte[length];
                                Marshal.Copy(getMyDll, ReadDllInfo, 0, length);
                                return Assembly.Load(ReadDllInfo);

                            }
                            catch (Exception ee)
                            {
                                Log.WriteLog(ee.ToString());
                                return null;
                            }
                        }
                    }



                }
                return asst;
            }
            set
            {
                asst = value;
            }
        }
        #endregion

        #region 变量
        private static readonly object objectLock = new object();
        //需要调用对象的类型
        private Type typeAutoImport = null;
        //需要调用对象
        private object objAutoImport = null;
        //工具类dll
        private Assembly assemblyFptk = null;
        //基础类dll
        private Assembly assemblyBusiness = null;

        private Assembly myAss = null;
        private Assembly asst = null;
        #endregion
    }
}
