/*
 * Encrypts a string to AES ciphertext bytes and back with a caller-supplied key and IV, using the
 * mode and padding defaults of Aes.Create. Decriptar must receive the same Key and IV that
 * Encriptar used.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace JaldeTec.Framework.Common.Security
{
    public class AESUtility
    {
        public static byte[] Encriptar(string texto, byte[] Key, byte[] IV)
        {
            // Null or empty inputs throw ArgumentNullException before any crypto object is
            // created.
            if (texto == null || texto.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");

            byte[] encrypted;

            using (Aes aesAlg = Aes.Create())
            {
                // The Key must be an AES key size (16, 24 or 32 bytes) and the IV 16 bytes, or the
                // setters throw CryptographicException.
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer flushes the text as UTF-8 and closes the
                        // CryptoStream, which writes the final padded block.
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(texto);
                        }

                        // Read only after the writer's using block ends, because earlier the final
                        // block would be missing. MemoryStream still allows ToArray after it has
                        // been closed.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            return encrypted;

        }
        
        public static string Decriptar(byte[] cipherText, byte[] Key, byte[] IV)
        {
            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");

            string plaintext = null;

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // A wrong key or IV typically surfaces here as a
                            // CryptographicException during padding removal.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }
    }
}
