using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JaldeTec.Framework.Common.Security
{
    public class DESUtility
    {
        private const int strEncrypt = 12345678;

        public static string Encriptar(string texto)
        {
            byte[] buffer5 = new byte[20];
            byte[] rgbIV = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };

            try
            {
                buffer5 = Encoding.UTF8.GetBytes(strEncrypt.ToString().Substring(0, 8));

                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                byte[] bytes = Encoding.UTF8.GetBytes(texto);

                MemoryStream stream = new MemoryStream();

                CryptoStream stream2 = new CryptoStream(stream, provider.CreateEncryptor(buffer5, rgbIV), CryptoStreamMode.Write);
                
                stream2.Write(bytes, 0, bytes.Length);
                stream2.FlushFinalBlock();
                
                return Convert.ToBase64String(stream.ToArray());
            }
            catch (Exception exception1)
            {
                throw exception1;
            }
        }

        public static string Decriptar(string texto)
        {
            byte[] buffer5 = new byte[20];
            byte[] rgbIV = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };

            try
            {
                buffer5 = Encoding.UTF8.GetBytes(strEncrypt.ToString().Substring(0, 8));

                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

                byte [] buffer = Convert.FromBase64String(texto);

                MemoryStream stream = new MemoryStream();

                CryptoStream stream2 = new CryptoStream(stream, provider.CreateDecryptor(buffer5, rgbIV), CryptoStreamMode.Write);
                
                stream2.Write(buffer, 0, buffer.Length);
                stream2.FlushFinalBlock();

                Encoding encoding = Encoding.UTF8;
                return encoding.GetString(stream.ToArray());
            }
            catch (Exception exception1)
            {
                throw exception1;
            }
        }
    }
}
