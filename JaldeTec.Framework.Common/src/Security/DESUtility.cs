/*
 * Encrypts text with DES under a key and IV fixed in the class and returns Base64, and reverses
 * that output back to the original string. Both methods derive the same key and IV, so only
 * strings produced by Encriptar decrypt correctly.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JaldeTec.Framework.Common.Security
{
    public class DESUtility
    {
        /// <summary>
        /// Its decimal text, cut to the first eight characters and UTF-8 encoded, becomes the
        /// 8-byte DES key.
        /// </summary>
        private const int strEncrypt = 12345678;

        public static string Encriptar(string texto)
        {
            byte[] key;
            byte[] rgbIV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };

            try
            {
                key = Encoding.UTF8.GetBytes(strEncrypt.ToString().Substring(0, 8));

                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                byte[] bytes = Encoding.UTF8.GetBytes(texto);

                MemoryStream stream = new MemoryStream();

                CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(key, rgbIV), CryptoStreamMode.Write);
                
                cryptoStream.Write(bytes, 0, bytes.Length);
                // FlushFinalBlock writes the last padded block. Without it, the tail of the text
                // would be missing from stream.
                cryptoStream.FlushFinalBlock();
                
                return Convert.ToBase64String(stream.ToArray());
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public static string Decriptar(string texto)
        {
            byte[] key;
            byte[] rgbIV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };

            try
            {
                key = Encoding.UTF8.GetBytes(strEncrypt.ToString().Substring(0, 8));

                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

                // Text that is not valid Base64 throws FormatException, which the catch passes on.
                byte [] buffer = Convert.FromBase64String(texto);

                MemoryStream stream = new MemoryStream();

                // Decryption also writes into an empty MemoryStream, so the plain bytes collect in
                // stream.
                CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(key, rgbIV), CryptoStreamMode.Write);
                
                cryptoStream.Write(buffer, 0, buffer.Length);
                // Removes padding from the final block. A wrong key or corrupt input throws
                // CryptographicException here.
                cryptoStream.FlushFinalBlock();

                return Encoding.UTF8.GetString(stream.ToArray());
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
