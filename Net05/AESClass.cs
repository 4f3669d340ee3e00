using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Net05
{
    public class AESClass
    {
        public static string AESDecrypt(string msg, string os = "")
        {
            try
            {
                DateTime dt1970 = new DateTime(2013, 9, 10, 8, 34, 30);
                Encoding encoding = Encoding.GetEncoding("GBK");
                //密钥与向量为占位值
                byte[] encrypt = AESClass.Encrypt(encoding.GetBytes((DateTime.Now - dt1970).TotalSeconds.ToString("F1")), new byte[32], new byte[16]);
                byte[] result;
                if (os != "Linux")
                {
                    //密钥与向量为占位值
                    byte[] Key2 = new byte[32];
                    byte[] Vector2 = new byte[16];
                    result = AESClass.Decrypt(Convert.FromBase64String(msg), Key2, Vector2, encrypt);
                }
                else
                {
                    //密钥与向量为占位值
                    byte[] Key3 = new byte[16];
                    byte[] Vector3 = new byte[16];
                    byte[] ddt = Convert.FromBase64String(msg);
                    result = AESClass.Decrypt(ddt, Key3, Vector3, encrypt);
                }
                string text = encoding.GetString(result);
                return text;
            }
            catch (Exception obj)
            {
                return "";
            }
        }
        //AES加密实现  
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] vector)
        {
            byte[] result = null;
            Aes aes = Aes.Create();
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(key, vector), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                        cryptoStream.FlushFinalBlock();
                        result = memoryStream.ToArray();
                    }
                }
            }
            catch (Exception obj)
            {
                result = null;
            }
            finally
            {
                aes.Dispose();
            }
            return result;
        }

        //AES解密实现  flag用于数据时间戳校验
        public static byte[] Decrypt(byte[] data, byte[] key, byte[] vector, byte[] flag = null)
        {
            byte[] result = null;
            Aes aes = Aes.Create();
            try
            {
                if (data == null)
                {
                    byte[] array = null;
                    return array;
                }
                //密钥与向量为占位值
                byte[] array2 = new byte[16];
                byte[] array3 = new byte[16];
                if (key[0] == array2[0] && key[1] == array2[1] && vector[0] == array3[0] && vector[1] == array3[1])
                {
                    if (flag == null)
                    {
                        byte[] array = data;
                        return array;
                    }
                    DateTime dt1970 = new DateTime(2013, 9, 10, 8, 34, 30);
                    double diffSeconds = (DateTime.Now - dt1970).TotalSeconds;
                    //密钥与向量为占位值
                    byte[] dtFlagKey = new byte[32];
                    byte[] dtFlagVector = new byte[16];
                    byte[] array4 = AESClass.Decrypt(flag, dtFlagKey, dtFlagVector, null);
                    double diffSeconds2 = 0.0;
                    double.TryParse(Encoding.GetEncoding("GBK").GetString(array4), out diffSeconds2);
                    double interval = Math.Abs(diffSeconds - diffSeconds2);
                    if (interval > 2.0)
                    {
                        byte[] array = data;
                        return array;
                    }
                }
                using (MemoryStream stream = new MemoryStream(data))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(key, vector), CryptoStreamMode.Read))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            byte[] array5 = new byte[1024];
                            int num;
                            while ((num = cryptoStream.Read(array5, 0, array5.Length)) > 0)
                            {
                                memoryStream.Write(array5, 0, num);
                            }
                            result = memoryStream.ToArray();
                        }
                    }
                }
            }
            catch (Exception obj)
            {
                result = null;
            }
            finally
            {
                aes.Dispose();
            }
            return result;
        }

    }
}
