/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using PKCS7 padding, a 256-bit key
 * and a 256-bit block. Init must run first: it fills the shared key and IV from the PNG encoding
 * of the Resources texture "J", and until then both arrays are empty.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.IO;

namespace DralaTra
{
    public static class EncryptionAndDecryption
    {
        private static byte[] key = new byte[] { };
        private static byte[] initVector = new byte[] { };
        /// <summary>
        /// Sets both key and block length in bits, so the key and IV must each be 32 bytes, which
        /// is what Init takes.
        /// </summary>
        private static readonly int size = 256;

        public static void Init()
        {
            var v = new List<byte>();

            var header = Resources.Load("J") as Texture2D;

            // The key is the first 32 bytes of this encoding. The IV is the last 32 bytes in
            // reverse order, as i runs from Length-1 down to Length-32.
            var bytes = header.EncodeToPNG();
            for (int i = 0; i < 32; i++)
            {
                v.Add(bytes[i]);
            }
            key = v.ToArray();
            v.Clear();

            for (int i = bytes.Length - 1; i > bytes.Length - 33; i--)
            {
                v.Add(bytes[i]);
            }
            initVector = v.ToArray();
        }

        public static byte[] Encrypt(byte[] binData)
        {
            RijndaelManaged rij = new RijndaelManaged();
            rij.Padding = PaddingMode.PKCS7;
            rij.Mode = CipherMode.CBC;
            rij.KeySize = size;
            rij.BlockSize = size;
            ICryptoTransform encryptor = rij.CreateEncryptor(key, initVector);
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            csEncrypt.Write(binData, 0, binData.Length);
            // FlushFinalBlock writes the padded last block. With 32-byte blocks, 40 input bytes
            // become 64, and 32 input bytes also become 64 because a whole block of padding is
            // added.
            csEncrypt.FlushFinalBlock();
            return msEncrypt.ToArray();
        }

        public static byte[] Decrypt(byte[] binData)
        {
            RijndaelManaged rij = new RijndaelManaged();
            rij.Padding = PaddingMode.PKCS7;
            rij.Mode = CipherMode.CBC;
            rij.KeySize = size;
            rij.BlockSize = size;
            ICryptoTransform decryptor = rij.CreateDecryptor(key, initVector);
            byte[] encrypted = binData;
            byte[] temp = new byte[encrypted.Length];
            MemoryStream msDecrypt = new MemoryStream(encrypted);
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
            // The output buffer is the ciphertext length, which the plaintext never exceeds. Reads
            // go on until the stream ends, and the buffer is cut to what was read.
            int read = 0, count;
            while ((count = csDecrypt.Read(temp, read, temp.Length - read)) > 0)
                read += count;
            System.Array.Resize(ref temp, read);
            return temp;
        }
    }
}
