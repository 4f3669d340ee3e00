/*
 * Holds one record of tax-device status as paired properties, each a plain get/set over its own
 * private field with no validation or conversion. Flags are ints and dates are strings, so callers
 * own the ranges and formats.
 */
namespace Net05
{
    public class Info
    {
        private string m_sTaxNo; //税号

        public string TaxNo
        {
            get { return m_sTaxNo; }
            set { m_sTaxNo = value; }
        }

        /// <summary>
        /// Treated as a flag, but any int is stored; nothing here limits it to 0 or 1.
        /// </summary>
        private int m_iIsInvEmpty; //库存是否为空

        public int IsInvEmpty
        {
            get { return m_iIsInvEmpty; }
            set { m_iIsInvEmpty = value; }
        }
        /// <summary>
        /// 0可以报税  1达到报税时间
        /// </summary>
        private int m_iIsRepReached;

        /// <summary>
        /// The 0/1 meaning above is a convention only; the setter accepts any value, so readers
        /// should not assume a two-value range.
        /// </summary>
        public int IsRepReached
        {
            get { return m_iIsRepReached; }
            set { m_iIsRepReached = value; }
        }
        /// <summary>
        /// 0解锁  1 为锁定     
        /// </summary>
        private int m_iIsLockReached;

        public int IsLockReached
        {
            get { return m_iIsLockReached; }
            set { m_iIsLockReached = value; }
        }

        private string m_sInvSQInfo; //库存授权信息

        public string InvSQInfo
        {
            get { return m_sInvSQInfo; }
            set { m_sInvSQInfo = value; }
        }

        private string m_sCompanyName; //公司名称

        public string CompanyName
        {
            get { return m_sCompanyName; }
            set { m_sCompanyName = value; }
        }
        /// <summary>
        /// 最后一次报税时间
        /// </summary>
        private string m_sLastRepDate;

        /// <summary>
        /// Stored as free text with no date parsing, so comparing LastRepDate, LocalTime and
        /// RepDate needs the callers to agree on one format.
        /// </summary>
        public string LastRepDate
        {
            get { return m_sLastRepDate; }
            set { m_sLastRepDate = value; }
        }
        /// <summary>
        /// 当前时间
        /// </summary>
        private string m_sLocalTime;

        public string LocalTime
        {
            get { return m_sLocalTime; }
            set { m_sLocalTime = value; }
        }
        /// <summary>
        /// 系统报税时间
        /// </summary>
        private string m_sRepDate;

        public string RepDate
        {
            get { return m_sRepDate; }
            set { m_sRepDate = value; }
        }
        /// <summary>
        ///JGXX
        /// </summary>
        private string m_sJGXX;

        public string JGXX
        {
            get { return m_sJGXX; }
            set { m_sJGXX = value; }
        }

        private string m_sRegionCode; //地区代码

        public string RegionCode
        {
            get { return m_sRegionCode; }
            set { m_sRegionCode = value; }
        }

        private string m_sCpyBz;

        /// <summary>
        /// Passed through unchanged; null is stored and returned as is.
        /// </summary>
        public string CpyBz
        {
            get { return m_sCpyBz; }
            set { m_sCpyBz = value; }
        }
    }
}
