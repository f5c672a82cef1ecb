/*
 * Encrypts and decrypts text with DES, producing and accepting Base64 strings. The one-argument
 * overloads use the class's fixed encryptKey, while the two-argument overloads build an 8-byte key
 * from the caller's text. Each pair only round-trips with its matching overload and key. Every
 * method uses the same bytes as both key and IV, so equal plaintexts under one key give equal
 * ciphertexts.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace dortaRio
{
    class stringEncrypt
    {
        /** 
          * 数据加密 
         **/ 
       

        private static string encryptKey = "CHANGEME";        
        /**
         * 加密，使用传入key的前8字节
         */
        public static string Encrypt(string str, string setkey)
        { 
            // Initialize DESCryptoServiceProvider.
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            // Key text is ASCII-encoded, then zero-padded or cut to 8 bytes: "abc" gives 61 62 63
            // 00 00 00 00 00, and text past the eighth character is ignored, so keys sharing their
            // first 8 characters are equivalent.
            byte[] key = new byte[8];
            byte[] tempKey = Encoding.ASCII.GetBytes(setkey);
            if( tempKey.Length < 8 ){
                Array.Copy(tempKey, key, tempKey.Length);
            }else{
                Array.Copy(tempKey, key, 8);
            }
            
            byte[] inputByteArray = Encoding.UTF8.GetBytes(str);
            MemoryStream mStream = new MemoryStream();
            ICryptoTransform cTransform = DES.CreateEncryptor(key, key);
            CryptoStream cStream = new CryptoStream(mStream, cTransform, CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            // With DES's default PKCS7 padding the output grows to the next multiple of 8 above
            // the input length: "hello" is 5 bytes, becomes one 8-byte block, and encodes to 12
            // Base64 characters.
            return Convert.ToBase64String(mStream.ToArray());
        }

        /**
         * 加密
         */
        public static string Encrypt(string str)
        {
            // Initialize DESCryptoServiceProvider.

            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            // encryptKey is used without padding, so its ASCII length must be exactly 8 bytes or
            // creating the transform throws.
            byte[] key = Encoding.ASCII.GetBytes(encryptKey);
            byte[] inputByteArray = Encoding.UTF8.GetBytes(str);
            MemoryStream mStream = new MemoryStream();
            ICryptoTransform cTransform = DES.CreateEncryptor(key, key);
            CryptoStream cStream = new CryptoStream(mStream, cTransform, CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Convert.ToBase64String(mStream.ToArray());
        }

        /**
         * 解密
         */
        public static string Decrypt(string str)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            byte[] key = Encoding.ASCII.GetBytes(encryptKey);
            // Input that is not valid Base64 throws FormatException here; Base64 produced with a
            // different key usually fails at FlushFinalBlock with a CryptographicException caused
            // by bad padding.
            byte[] inputByteArray = Convert.FromBase64String(str);

            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(key, key), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());

        }
        /**
         * 解密，使用传入key的前8字节
         */
        public static string Decrypt(string str, string setKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            byte[] key = new byte[8];
            byte[] tempKey = Encoding.ASCII.GetBytes(setKey);
            if( tempKey.Length < 8 ){
                Array.Copy(tempKey, key, tempKey.Length);
            }else{
                Array.Copy(tempKey, key, 8);
            }

            byte[] inputByteArray = Convert.FromBase64String(str);

            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(key, key), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());

        }
    }
}
