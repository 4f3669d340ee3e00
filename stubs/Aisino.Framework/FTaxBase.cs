// Stand-in for the host's tax card device (Aisino.FTaxBase). Its identity, clock and invoice-kind flags
// (QYLX) are TaxCard.* keys of the host settings; the two confirmation writes set RetCode/ErrCode from the data
// they are given: an empty confirmation is refused.
using System;
using System.Security.Cryptography;
using System.Text;
using Aisino.Framework.Plugin.Core.Util;

namespace Aisino.FTaxBase
{
    public class TaxCard
    {
        public string TaxCode
        {
            get { return PropertyUtil.GetValue("TaxCard.TaxCode"); }
        }

        public int Machine
        {
            get { return int.Parse(PropertyUtil.GetValue("TaxCard.Machine", "0")); }
        }

        public string CompressCode
        {
            get { return PropertyUtil.GetValue("TaxCard.CompressCode"); }
        }

        /// <summary>
        /// The device clock: TaxCard.Clock (yyyyMMddHHmmss) where set, else the PC clock.
        /// </summary>
        public DateTime TaxClock
        {
            get
            {
                string clock = PropertyUtil.GetValue("TaxCard.Clock");
                return clock == string.Empty ? DateTime.Now : DateTime.ParseExact(clock, "yyyyMMddHHmmss", null);
            }
        }

        public QYLX QYLX { get; } = new QYLX();

        public StateInfo StateInfo { get; } = new StateInfo();

        public int RetCode { get; private set; }

        public string ErrCode { get; private set; }

        public string GetInvControlNum()
        {
            return PropertyUtil.GetValue("TaxCard.InvControlNum");
        }

        /// <summary>
        /// Nine digits (0-9, one a byte) taken from the MD5 of the tax code.
        /// </summary>
        public byte[] Get9BitHashTaxCode()
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(TaxCode));
            byte[] digits = new byte[9];
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i] = (byte)(hash[i] % 10);
            }
            return digits;
        }

        public void NRetInvExtInvConfirm(ExtInvType type, byte[] data, int length)
        {
            Confirm(data);
        }

        public void NRetInvWriteSubResult(byte[] data)
        {
            Confirm(data);
        }

        private void Confirm(byte[] data)
        {
            bool refused = data.Length == 0;
            RetCode = refused ? 1 : 0;
            ErrCode = refused ? "确认数据无效" : string.Empty;
        }
    }

    public class QYLX
    {
        public bool ISZYFP { get { return Flag("ISZYFP"); } }
        public bool ISPTFP { get { return Flag("ISPTFP"); } }
        public bool ISJDC { get { return Flag("ISJDC"); } }
        public bool ISHY { get { return Flag("ISHY"); } }
        public bool ISPTFPJSP { get { return Flag("ISPTFPJSP"); } }
        public bool ISPTFPDZ { get { return Flag("ISPTFPDZ"); } }
        public bool ISESC { get { return Flag("ISESC"); } }

        private static bool Flag(string name)
        {
            return bool.Parse(PropertyUtil.GetValue("TaxCard.QYLX." + name, "false"));
        }
    }

    public class StateInfo
    {
        public string DriverVersion
        {
            get { return PropertyUtil.GetValue("TaxCard.DriverVersion"); }
        }
    }

    public enum ExtInvType
    {
        ExtremeInvConfirm
    }

    public class InvVolumeApp
    {
    }

    /// <summary>
    /// One invoice volume to return: kind, type code, start number, count and the device's flag data.
    /// </summary>
    public class UnlockInvoice
    {
        public string Kind { get; set; }
        public string TypeCode { get; set; }
        public string Number { get; set; }
        public int Count { get; set; }
        public byte[] Buffer { get; set; }
    }
}
