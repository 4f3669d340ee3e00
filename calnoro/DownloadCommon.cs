using System.Text;

namespace calnoro
{
    public class DownloadCommon
    {
        /// <summary>
        /// 将哈希字节依次写成十进制数字
        /// </summary>
        public static string GetDecimalStr(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString());
            }
            return sb.ToString();
        }
    }
}
