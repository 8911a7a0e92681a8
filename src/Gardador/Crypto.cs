/*
 * Encrypts and decrypts text and byte arrays with AES (RijndaelManaged, 128-bit key and block).
 * Key and IV come from PBKDF2 (Rfc2898DeriveBytes, 1000 iterations) using a fresh random
 * 16-character password and a random 16-byte salt. Both are stored in the output, so Decrypt needs
 * only the encrypted value. The string form concatenates the password, Base64 salt and Base64
 * ciphertext; the byte form is a length prefix, password bytes, salt bytes and ciphertext. Each
 * Decrypt must read these parts at the same fixed sizes and draw key then IV in the order Encrypt
 * used.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;


namespace Gardador
{
    public class Crypto
    {
        /// <summary>
        /// パスワードに使用する文字
        /// </summary>
        private static readonly string PasswordChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// パスワードの長さ
        /// </summary>
        private static readonly int PasswordLength = 16;
        /// <summary>
        /// Saltのサイズ
        /// </summary>
        private static readonly int SaltSize = 16;
        /// <summary>
        /// Keyのサイズ
        /// </summary>
        private static readonly int KeySize = 128;
        /// <summary>
        /// Blockのサイズ
        /// </summary>
        private static readonly int BlockSize = 128;

        /// <summary>
        /// Source = [Password,Salt and EncText]
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        public static string Encrypt(string plainText)
        {
            // ランダムなパスワードを作成する
            string password = Crypto.CreatePassword(Crypto.PasswordLength);

            // This constructor generates a random salt of SaltSize bytes, so each call yields a
            // different key and IV.
            var keyGenerator = new Rfc2898DeriveBytes(password, Crypto.SaltSize) { IterationCount = 1000 };

            string saltString = Convert.ToBase64String(keyGenerator.Salt);
            // Key then IV come from one derived byte stream, 16 bytes each; Decrypt must request
            // them in this same order to get the same values.
            byte[] key = keyGenerator.GetBytes(Crypto.KeySize / 8);
            byte[] iv = keyGenerator.GetBytes(Crypto.BlockSize / 8);
         
            string encText = Convert.ToBase64String(Crypto.EncryptStringToBytes(plainText, key, iv));
            // The password is 16 ASCII characters and a 16-byte salt encodes to 24 Base64
            // characters, so the ciphertext starts at character 40.
            return password + saltString + encText;
        }

        /// <summary>
        /// Source = [Lengh, Password, Salt, EncBytes]
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] source)
        {
            var password = Crypto.CreatePassword(Crypto.PasswordLength);

            // Password characters are all ASCII, so this is exactly PasswordLength bytes, matching
            // the fixed-size read in Decrypt.
            var passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
            var keyGenerator = new Rfc2898DeriveBytes(password, Crypto.SaltSize) { IterationCount = 1000 };

            var saltBytes = keyGenerator.Salt;
            var key = keyGenerator.GetBytes(Crypto.KeySize / 8);
            var iv = keyGenerator.GetBytes(Crypto.BlockSize / 8);
         
            var encBytes = Crypto.EncryptToBytes(source, key, iv);

            // Plaintext length, written first so Decrypt can report how many of its output bytes
            // are real data.
            var lengh = source.Length;

            using (var stream = new MemoryStream())
            {
                using (var bw = new BinaryWriter(stream))
                {
                    // 暗号化するデータサイズ
                    bw.Write(lengh);
                    // パスワード文字列：byte[16]
                    bw.Write(passwordBytes);
                    // salt：byte[16]
                    bw.Write(saltBytes);
                    // 暗号化したデータ
                    bw.Write(encBytes);
         
                    return stream.ToArray();
                }
            }
        }

        public static string Decrypt(string srcText)
        {
            // Only failures in the decryption step become a null return; a string shorter than 40
            // characters or bad Base64 throws from the parsing here.
            var password = srcText.Substring(0, PasswordLength);
            var base64Length = Base64Length(SaltSize);
            var saltBytes = Convert.FromBase64String(srcText.Substring(PasswordLength, base64Length));
     
            var keyGenerator = new Rfc2898DeriveBytes(password, saltBytes) { IterationCount = 1000 };

            var key = keyGenerator.GetBytes(KeySize / 8);
            var iv = keyGenerator.GetBytes(BlockSize / 8);

            var encBytes = Convert.FromBase64String(srcText.Substring(Crypto.PasswordLength + base64Length));

            string text = null;
            try
            {
                text = Crypto.DecryptStringFromBytes(encBytes, key, iv);
            }
            catch(Exception)
            {
            }

            return text;
        }


        /// <summary>
        /// Returns a buffer the size of the ciphertext and puts the plaintext length in size. With
        /// PKCS7 padding a 20-byte source gives 32 bytes of ciphertext, so only the first 20
        /// returned bytes are data.
        /// </summary>
        public static byte[] Decrypt(out int size, byte[] src)
        {
            size = 0;

            var password = new byte[Crypto.PasswordLength];
            var saltBytes = new byte[Crypto.SaltSize];
            byte[] key;
            byte[] iv;

            using (var stream = new MemoryStream(src))
            {
                using (var br = new BinaryReader(stream))
                {
                    // Reads the header written by Encrypt(byte[]): an int32 length, 16 password
                    // bytes and 16 salt bytes.
                    size = br.ReadInt32();
                    br.Read(password, 0, Crypto.PasswordLength);
                    br.Read(saltBytes, 0, Crypto.SaltSize);

                    var keyGenerator = new Rfc2898DeriveBytes(System.Text.Encoding.UTF8.GetString(password), saltBytes) { IterationCount = 1000 };
                    key = keyGenerator.GetBytes(Crypto.KeySize / 8);
                    iv = keyGenerator.GetBytes(Crypto.BlockSize / 8);
                }
            }

            // The header is 4 + 16 + 16 = 36 bytes; everything after it is ciphertext.
            var encBytesLength = src.Length - (Crypto.PasswordLength + Crypto.SaltSize + sizeof(int));
            var encBytes = new byte[encBytesLength];

            using (var stream = new MemoryStream(src, Crypto.PasswordLength + Crypto.SaltSize + sizeof(int), encBytesLength))
            {
                using (var rijndael = new RijndaelManaged())
                {
                    rijndael.Key = key;
                    rijndael.IV = iv;

                    var decrypto = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                    using (var cryptStream = new CryptoStream(stream, decrypto, CryptoStreamMode.Read))
                    {
                        using (var br = new BinaryReader(cryptStream))
                        {
                            // Read may return fewer bytes than asked, so it loops until the buffer
                            // is full or the stream ends.
                            int total = 0, read;
                            while ((read = br.Read(encBytes, total, encBytesLength - total)) > 0) total += read;
                        }
                    }
                }
            }

            return encBytes;

        }

        /// <summary>
        /// ランダムな文字列を作成する
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CreatePassword(int length)
        {
            // Each character takes four random bytes as a uint modulo 62; for example, a value of
            // 100 gives index 38, which is 'C'.
            var builder = new System.Text.StringBuilder(length);
            using (var random = RandomNumberGenerator.Create())
            {
                var buffer = new byte[4];
                for (int i = 0; i < length; ++i)
                {
                    random.GetBytes(buffer);
                    char ch = Crypto.PasswordChars[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)Crypto.PasswordChars.Length)];
                    builder.Append(ch);
                }
            }

            return builder.ToString();
        }


        private static byte[] EncryptToBytes(byte[] source, byte[] key, byte[] iv)
        {
            byte[] encrypted = null;


            using (var rijndael = new RijndaelManaged())
            {
                rijndael.Key = key;
                rijndael.IV = iv;

                var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                using (var stream = new MemoryStream())
                {
                    using (var cryptStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                    {
                        using (var bw = new BinaryWriter(cryptStream))
                        {
                            // BinaryWriter.Write(byte[]) writes the raw bytes with no length
                            // prefix.
                            bw.Write(source);
                        }
                        // ToArray comes after the writer's disposal, which closes the CryptoStream
                        // and flushes the final padded block; reading earlier would miss it.
                        encrypted = stream.ToArray();
                    }
                }
            }

            return encrypted;
        }

        private static byte[] EncryptStringToBytes(string plainText, byte[] key, byte[] iv)
        {
            byte[] encrypted = null;


            using (var rijndael = new RijndaelManaged())
            {
                rijndael.Key = key;
                rijndael.IV = iv;

                var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                using (var stream = new MemoryStream())
                {
                    using (var cryptStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                    {
                        using (var sw = new StreamWriter(cryptStream))
                        {
                            sw.Write(plainText);
                        }
                        // Same ordering as EncryptToBytes: the StreamWriter must be disposed first
                        // so the last block is written.
                        encrypted = stream.ToArray();
                    }
                }
            }

            return encrypted;
        }

        private static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            string text = null;

            using (var rijndael = new RijndaelManaged())
            {
                rijndael.Key = key;
                rijndael.IV = iv;

                var decrypto = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                using (var stream = new MemoryStream(cipherText))
                {
                    using (var cryptStream = new CryptoStream(stream, decrypto, CryptoStreamMode.Read))
                    {
                        using (var sr = new StreamReader(cryptStream))
                        {
                            // A wrong key or corrupted data may throw here, which Decrypt(string)
                            // turns into null.
                            text = sr.ReadToEnd();
                        }
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// 指定サイズをBase64でエンコードした後の長さ取得
        /// </summary>
        private static int Base64Length(int bytes)
        {
            // Four characters per started group of three bytes; 16 bytes give 4 * 6 = 24.
            return 4 * (int)UnityEngine.Mathf.Ceil(bytes / 3f);
        }

        /// <summary>
        /// Calls are compiled out unless UNITY_EDITOR or DEVELOPMENT_BUILD is defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
        private static void LogFormat(string format, params object[] args)
        {
        }
    }
}
