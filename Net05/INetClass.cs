/*
 * Declares the contract that COM clients call on an implementing class, with string, string-array
 * and bool results.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using calnoro;

namespace Net05
{
    /// <summary>
    /// COM clients bind by this GUID and by member order, so changing the GUID or reordering or
    /// inserting members breaks callers already compiled against it.
    /// </summary>
    [ComVisible(true)]
    [Guid("A6E70B5E-22E5-4127-BEF0-DC2692953A2C")]   //接口唯一标识
    public interface INetClass
    {
        string Respon(string[] paras);
        string Resp(int paras);
        void Response();
        string GetTaxInfo();
        /// <summary>
        /// isStart's default is recorded as an optional parameter, so callers that support optional
        /// arguments may omit it and get true.
        /// </summary>
        string ResponseW(string fplx, string zyFplx, string fpPath, string bfPath, string hxPath, string inter, bool isStart = true);
        string[] ResponseWr(string[] MwQuery);
        string StartAutoImport(string fplx);
        string StartSingleImport(string fplx);
        string ResponseWri();
        string ExitAutoImport();
        bool MoveS(string pa, string pb, string pw);
        string SetAutoImport(string fplx, string[] para);
        bool Login(string pwa, string pwb);
        string MonitorDzFp();
        bool WriteE(string fpdm, string fphm);
        string FPSL(string fpsl);
        string Respo(string fplg);
        string Hzxxbcx(string para);
    }
}
