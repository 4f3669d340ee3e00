/*
 * Appends text lines to log files in the folder of a stored path, and defines a tax-card type
 * enum. That folder comes from the static AssPath, which CheckLog overwrites and SetPath fills
 * only while it is empty, so all Log instances share it; until it is set, both writers return
 * without writing. CheckLog records in the instance field isOpen whether mx.txt exists there, and
 * WriteLogMx skips writing when it does, so CheckLog must run on the same instance first. Every
 * method swallows exceptions, so failures are silent.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Net05
{
	public class Log
	{
        internal bool isOpen = false;

		public static void WriteLog(string ex)
		{
		    try
		    {
                if (string.IsNullOrEmpty(AssPath))
                {
                    return;
                }
                string sPath = AssPath;
                // Keeps everything up to the last backslash, e.g. C:\app\x.dll gives
                // C:\app\com.txt; a path with no backslash makes LastIndexOf return -1, Substring
                // throws and the catch drops the line.
                sPath = sPath.Substring(0, sPath.LastIndexOf('\\')) + "\\com.txt";
		        if (!System.IO.File.Exists(sPath))
		        {
		            FileStream fsStream = new FileStream(sPath, FileMode.Create, FileAccess.Write);
		            fsStream.Close();
		        }
                using (StreamWriter sw = new StreamWriter(sPath, true)) // 加入 using 方法，结束时帮你 close
                {
		            sw.WriteLine(ex);
		            sw.Close();
		        }
		    }
            catch
            {
            }
		}

        public void WriteLogMx(string ex)
        {
            try
            {
                if (string.IsNullOrEmpty(AssPath))
                {
                    return;
                }
                if (isOpen)
                {
                    return;
                }

                string sPath = AssPath;
                sPath = sPath.Substring(0, sPath.LastIndexOf('\\')) + "\\Log.txt";
                if (!System.IO.File.Exists(sPath))
                {
                    FileStream fsStream = new FileStream(sPath, FileMode.Create, FileAccess.Write);
                    fsStream.Close();
                }
                using (StreamWriter sw = new StreamWriter(sPath, true)) // 加入 using 方法，结束时帮你 close
                {
                    sw.WriteLine(ex);
                    sw.Close();
                }
            }
            catch
            {
            }
        }

        public void CheckLog(string thPath)
        {
            try
            {
                if (string.IsNullOrEmpty(thPath))
                {
                    return;
                }
                string sPath = thPath;
                // AssPath is set before the folder is derived, so if the path has no backslash and
                // Substring throws, the path is still kept while isOpen stays unchanged.
                AssPath = thPath;
                sPath = sPath.Substring(0, sPath.LastIndexOf('\\')) + "\\mx.txt";
                if (System.IO.File.Exists(sPath))
                {
                    isOpen = true;
                }
                else
                {
                    isOpen = false;
                }
            }
            catch
            {
            }
        }

        private static string AssPath = string.Empty;
        public void SetPath(string inPath)
        {
            if (string.IsNullOrEmpty(AssPath))
            {
                AssPath = inPath;
            }
        }
	}

    /// <summary>
    /// 抄报税类型，与八大类发票对应，可以关联辅助信息类型
    /// </summary>
    public enum CTaxCardType
    {
        /// <summary>
        /// Later members count up implicitly from 0, so tctOtherInv is 7; inserting a member shifts
        /// every value after it.
        /// </summary>
        tctAddedTax = 0,                //增值税防伪税控开票
        tctFuelTax,                     //成品油发票
        tctWasteOld,                    //废旧物资发票
        tctAgentInv,                    //代开发票
        tctBizCommerce,                 //商业批发企业发票
        tctCommonInv,                   //增值税普通发票
        tctMultiInv,                    //多用途发票
        tctOtherInv,
    }
}
