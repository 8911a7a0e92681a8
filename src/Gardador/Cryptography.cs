/*
 * Encrypts strings with AES in CBC mode under a fixed key and a fresh random 16-character IV, and
 * decrypts them again, carrying the ciphertext as Base64. EncryptAesBase64 hands back the IV along
 * with the ciphertext, and that same IV string must be passed to DecryptAesBase64. Zero padding is
 * used in both directions, so decryption trims the padding zeros from the text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Gardador
{
    /// <summary>
    /// 暗号化/復号
    /// </summary>
    public class Cryptography
    {
        private static readonly string LogPrefix = "<Cryptography> ";

        // 暗号化に使用する鍵
        private static readonly string EncryptKey = "REPLACE_WITH_32_BYTE_SECRET_KEY_";
        /// <summary>
        /// IV length in characters; they are all ASCII, so their UTF-8 form is 16 bytes, matching
        /// the 128-bit block.
        /// </summary>
        private static readonly int EncryptPasswordCount = 16;

        // パスワード作成に使用する文字（乱数で選んで使われる）
        private static readonly string PasswordChars = "0123456789" +
                                                       "abcdefghijklmnopqrstuvwxyz" +
                                                       "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private static readonly int PasswordCharsLength = PasswordChars.Length;

        /// <summary>
        /// One shared cryptographic generator supplies the IV characters.
        /// </summary>
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        /// <summary>
        /// Example: a 20-byte UTF-8 text pads to 32 bytes, encrypts to 32 bytes and becomes 44
        /// Base64 characters.
        /// </summary>
        public static void EncryptAesBase64(string json, out string iv, out string base64)
        {
            // 文字列をBase64に変換（AESで暗号化）
            byte[] src = Encoding.UTF8.GetBytes(json);
            byte[] dst;
            EncryptAes(src, out iv, out dst);

            base64 = Convert.ToBase64String(dst);
        }

        public static void DecryptAesBase64(string base64, string iv, out string json)
        {
            // Base64を文字列に変換（AESで復号）
            byte[] src = Convert.FromBase64String(base64);
            byte[] dst;
            // Trim works on both ends, so any '\0' characters at the start or end of the original
            // text are removed as well.
            DecryptAes(src, iv, out dst);
            // NOTE: AESはつまると0が使われるので取り除く
            json = Encoding.UTF8.GetString(dst).Trim('\0');
        }

        /// <summary>
        /// AES暗号化
        /// 戻りはivを使用
        /// </summary>
        private static void EncryptAes(byte[] src, out string iv, out byte[] dst)
        {
            iv = CreatePassword(Cryptography.EncryptPasswordCount);
            dst = null;
            using (var rijndael = new RijndaelManaged())
            {
                // AES暗号化設定
                rijndael.Padding = PaddingMode.Zeros;	// 0で埋める
                rijndael.Mode = CipherMode.CBC;
                rijndael.KeySize = 256;				// 鍵サイズ
                // A 128-bit block needs a 16-byte IV, which the 16 ASCII characters from
                // CreatePassword supply.
                rijndael.BlockSize = 128;				// 作業サイズ

                // AES暗号化
                var key = Encoding.UTF8.GetBytes(Cryptography.EncryptKey);
                var initVec = Encoding.UTF8.GetBytes(iv);
                using (var encryptor = rijndael.CreateEncryptor(key, initVec))
                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(src, 0, src.Length);
                    // FlushFinalBlock writes the last, zero-padded block; reading the stream
                    // before this would miss it.
                    cs.FlushFinalBlock();

                    // 暗号配列を取り出す
                    dst = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// AES復号
        /// ivを使用/戻りなし
        /// </summary>
        private static void DecryptAes(byte[] src, string iv, out byte[] dst)
        {
            // With zero padding, the plaintext plus its padding is exactly as long as the
            // ciphertext, so a buffer of src.Length holds all of it, zeros included.
            dst = new byte[src.Length];
            using (var rijndael = new RijndaelManaged())
            {
                // AES暗号化設定
                rijndael.Padding = PaddingMode.Zeros;	// 0で埋める
                rijndael.Mode = CipherMode.CBC;
                rijndael.KeySize = 256;				// 鍵サイズ
                rijndael.BlockSize = 128;				// 作業サイズ

                // AES復号
                var key = Encoding.UTF8.GetBytes(Cryptography.EncryptKey);
                var initVec = Encoding.UTF8.GetBytes(iv);
                using (var decryptor = rijndael.CreateDecryptor(key, initVec))
                using (var ms = new MemoryStream(src))
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    // Read may return fewer bytes than asked, so it is called until the buffer is full.
                    int offset = 0;
                    int read;
                    while (offset < dst.Length &&
                           (read = cs.Read(dst, offset, dst.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }
            }
        }

        /// <summary>
        /// パスワード作成
        /// </summary>
        private static string CreatePassword(int count)
        {
            StringBuilder sb = new StringBuilder(count);
            var buffer = new byte[4];

            // Each character comes from 4 random bytes reduced modulo the 62 allowed characters.
            // Example: a value of 70 gives index 8, the character '8'.
            for (int i = count - 1; i >= 0; i--)
            {
                // 使える文字からランダムに選択
                random.GetBytes(buffer);
                int num = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)Cryptography.PasswordCharsLength);
                char ch = Cryptography.PasswordChars[num];

                // パスワードに追加
                sb.Append(ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Calls to this are compiled in only for the editor or development builds.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
        private static void LogFormat(string format, params object[] args)
        {
            Debug.LogFormat(Cryptography.LogPrefix + format, args);
        }
    }
}
