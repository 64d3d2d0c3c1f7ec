/*
 * Encrypts and decrypts with AES in ECB mode, zero-padding plaintext to 16-byte blocks, using a
 * key taken as the UTF-8 bytes of a string. AESEncrypt and AESDecrypt exchange Base64 text, while
 * the AESEncrypt2 overloads and AESDecrypt2 exchange raw bytes. All methods build the cipher with
 * identical settings, so ciphertext from either AESEncrypt2 overload decrypts with AESDecrypt2,
 * and Base64-decoding AESEncrypt output gives bytes that AESDecrypt2 also accepts.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace MyLib2018
{
    public class AESHelper
    {
        /// <summary>  
        /// AES加密
        /// </summary>  
        /// <param name="str">明文（待加密）</param>  
        /// <param name="key">密钥</param>  
        public static string AESEncrypt(string str, string key)
        {
            // The key string must encode to exactly 16, 24 or 32 UTF-8 bytes, or the Key setter
            // throws; a character outside ASCII takes several bytes.
            Byte[] keyArray = Encoding.UTF8.GetBytes(key);

            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // With zero padding, "abc" (3 bytes) becomes one 16-byte block, giving 24 Base64
            // characters; a 16-byte input gains no extra block.
            RijndaelManaged rm = new RijndaelManaged
            {
 
                Key = keyArray,
                Mode = CipherMode.ECB,//必须和解密时一样              
                Padding = PaddingMode.Zeros,
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray =cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);            
        }

        /// <summary>  
        /// AES解密  
        /// </summary>  
        /// <param name="str">密文（待解密）</param>  
        /// <param name="key">密钥</param>  
        public static string AESDecrypt(string str, string key)
        {
            Byte[] keyArray = Encoding.UTF8.GetBytes(key);

            // The decoded length must be a multiple of 16, or TransformFinalBlock throws.
            Byte[] toDecryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {


                Key = keyArray,
                Mode = CipherMode.ECB,//必须和加密时一样              
                Padding = PaddingMode.Zeros,
            };
            
            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            // Trimming removes every trailing NUL, including any that were really at the end of
            // the plaintext.
            return  Encoding.UTF8.GetString(resultArray).TrimEnd('\0');  // 去掉零填充



        }

        /// <summary>
        /// Returns raw cipher bytes rather than Base64, for callers that store or send binary.
        /// </summary>
        public static byte[] AESEncrypt2(string str, string key)
        {

            Byte[] keyArray = Encoding.UTF8.GetBytes(key);

            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {

                Key = keyArray,
                Mode = CipherMode.ECB,//必须和解密时一样              
                Padding = PaddingMode.Zeros,
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return resultArray;
        }

        /// <summary>
        /// Encrypts bytes as given, without text encoding.
        /// </summary>
        public static byte[] AESEncrypt2(byte[] bytes, string key)
        {

            Byte[] keyArray = Encoding.UTF8.GetBytes(key);

            RijndaelManaged rm = new RijndaelManaged
            {

                Key = keyArray,
                Mode = CipherMode.ECB,//必须和解密时一样              
                Padding = PaddingMode.Zeros,
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            return resultArray;
        }

        public static string AESDecrypt2(byte[] encryptArr, string key)
        {
            Byte[] keyArray = Encoding.UTF8.GetBytes(key);

            RijndaelManaged rm = new RijndaelManaged
            {


                Key = keyArray,
                Mode = CipherMode.ECB,//必须和加密时一样              
                Padding = PaddingMode.Zeros,
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(encryptArr, 0, encryptArr.Length);
            // Same trimming as AESDecrypt, so trailing zero bytes of the original data are lost.
            return Encoding.UTF8.GetString(resultArray).TrimEnd('\0');  // 去掉零填充



        }

    }
}
