/*
 * Reads and writes named chunks in a binary save stream, each optionally compressed or encrypted
 * and optionally protected by an MD5 of its stored bytes. A chunk is a 4-byte name, then six int32
 * fields (option, version, hash type, original data length, hash length, stored length), then the
 * hash and the stored payload. Read scans headers from the start of the stream and skips each
 * non-matching payload to find a chunk. It then checks the hash and reverses the option applied by
 * Write.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

namespace Gardador
{
    public class SaveDataChunk
    {
        /// <summary>
        /// size is the count of meaningful bytes in data, which can be shorter than the array, as
        /// with encrypted chunks.
        /// </summary>
        public struct ReadResult
        {
            public int size;
            public byte[] data;

            public ReadResult(int size,byte[] data)
            {
                this.size = size;
                this.data = data;
            }
        }

        public enum HashType
        {
            None=0,
            MD5
        }
        
        public enum Option
        {
            None=0,
            Compress=1,
            Encrypt=2,          
        }
        
        /// <summary>
        /// In-memory form of the 28-byte chunk header; field order matches what Write writes and
        /// SeekChankHead reads.
        /// </summary>
        public struct Header
        {
            public string name;
            public int potion;
            public int version;
            public int hashType;
            public int dataLength;          // 実際のデータサイズ
            public int hashLength;          // 署名サイズ
            public int chankLength;         // 圧縮後の長さ、hashがある場合、これが改ざんしないな
        }

        
        public static void WriteString(BinaryWriter writer, string chunkName, int version, string dataString, Option potion,HashType hashType=HashType.None)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(dataString);
            Write(writer,chunkName,version,bytes,potion,hashType);
        }
        
        public static void Write(BinaryWriter writer, string chunkName, int version, byte[] data, Option potion,HashType hashType=HashType.None)
        {
            // Chunk名
            var chunkNameBytes = new byte[4];
            // Only the first four characters of chunkName are encoded; if the byte count is not
            // four, an error is logged and nothing is written.
            if (System.Text.Encoding.UTF8.GetBytes(chunkName, 0, 4, chunkNameBytes, 0) != 4)
            {
                Debug.LogError($"WriteChunk chunkName Error. chunkName = {chunkName}");
                return ;
            }
            
            writer.Write(chunkNameBytes);
            writer.Write((int)potion);
            writer.Write(version);
            writer.Write((int)hashType);
            // Original length before compression or encryption; Read uses it to size the
            // decompression buffer.
            writer.Write(data.Length);
            
            byte[] saveData =null;
            if (potion == Option.None)
            {
                saveData = data;
            }
            else if (potion == Option.Compress)
            {
                saveData = Deflate.Compress(data);
            }
            else if (potion == Option.Encrypt)
            {
                saveData = Crypto.Encrypt(data);
            }
            
            byte[] hashData = null;
            if (hashType == HashType.None)
            {
                hashData = null;
            }
            else if (hashType == HashType.MD5)
            {
                // The hash covers the stored, already transformed bytes, so Read can verify them
                // before decoding.
                hashData = MakeMD5(saveData);
            }
            
            int hashSize = hashData != null ? hashData.Length : 0;
            // 署名サイズ
            writer.Write(hashSize);
            // 暗号化サイズとか、圧縮後のサイズをかくのであれば改ざんを防ぐ意味でも署名を付けないとダメ
            writer.Write(saveData.Length);
            
            // 署名がある場合は書く
            if (hashData!=null)
            {
                writer.Write(hashData);
            }
            writer.Write(saveData);
        }
        
        /// <summary>
        /// Starts at offset 0 each time, so chunks can be read in any order. On return the stream
        /// sits right after the matching header, where Read expects the hash.
        /// </summary>
        private static Header SeekChankHead(BinaryReader reader, string chankName)
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            
            while (true)
            {
                var chankHead = new byte[4];
                Header decodeHeader;
                decodeHeader = new Header();

                reader.Read(chankHead, 0, 4);
                var chankName_ = System.Text.Encoding.UTF8.GetString(chankHead);
                decodeHeader.name = chankName_;
                decodeHeader.potion = reader.ReadInt32();
                decodeHeader.version = reader.ReadInt32();
                decodeHeader.hashType = reader.ReadInt32();
                decodeHeader.dataLength = reader.ReadInt32();
                decodeHeader.hashLength = reader.ReadInt32();
                decodeHeader.chankLength = reader.ReadInt32();
             
                if (chankName_ == chankName)
                {
                    return decodeHeader;
                }
                else
                {
                    // 署名つきはハッシュ分も足す
                    var size = decodeHeader.chankLength+decodeHeader.hashLength;
                    // Skips hash and payload together, using the lengths Write recorded.
                    reader.BaseStream.Seek(size, SeekOrigin.Current);
                }
            }

  
        }

        public static string ReadString(BinaryReader reader,string chankName)
        {
            var result = SaveDataChunk.Read(reader,chankName);

            // Decodes only result.size bytes, which drops the padding bytes that Crypto.Decrypt
            // leaves after the data.
            string dataString = System.Text.Encoding.UTF8.GetString(result.data,0,result.size);
            
            return dataString;
        }
        
        public static ReadResult Read(BinaryReader reader,string chankName)
        {
            var decodeHeader = SeekChankHead(reader, chankName);
            
            byte[] hash=null;
            
            if (decodeHeader.hashLength != 0)
            {
                hash = new byte[decodeHeader.hashLength];
                reader.Read(hash,0, decodeHeader.hashLength);
            }

            var saveData = new byte[decodeHeader.chankLength];
            reader.Read(saveData, 0, decodeHeader.chankLength);

            // ハッシュ署名あり
            if (decodeHeader.hashType == 1)
            {
                // Runs only for hashType 1, the MD5 value; a mismatch throws
                // SavedataHashNotMatchException listing both hashes in hex.
                var md5= MakeMD5(saveData);
                
                if (!md5.SequenceEqual(hash))
                {
                    throw new SavedataHashNotMatchException(string.Format("Md5 not match. Chank={0} InFileMd5={1} MD5={2}",
                        chankName,MD5ToString(hash),MD5ToString(md5)));
                }
            }
            
            // デコード
            var option =(Option)decodeHeader.potion;
            if (option==Option.None)
            {
                // 圧縮も暗号もしてない
                return new ReadResult(decodeHeader.dataLength, saveData);
                
            }else if (option== Option.Compress)
            {
                // Uses the recorded original length as the exact output size.
                var decoded = Deflate.Decompress(decodeHeader.dataLength,saveData);
                return new ReadResult(decodeHeader.dataLength, decoded);
            }
            else if (option== Option.Encrypt)
            {
                var size = 0;
                // The size comes from the length prefix inside the encrypted payload, not from the
                // chunk header.
                var decoded = Crypto.Decrypt(out size,saveData);
                return new ReadResult(size, decoded);
            }

            // An option value that matches none of the branches gives a result with size 0 and
            // null data.
            return new ReadResult();

        }

        private static byte[] MakeMD5(byte[] data)
        {
            // Returns the 16-byte MD5 of data; Clear releases the provider after its single use.
            var md5 = new MD5CryptoServiceProvider();

            // ComputeHashはハッシュ値計算。一回書いたらClearすること
            var hash = md5.ComputeHash(data);
            md5.Clear();
            return hash;
        }
        
        private static string MD5ToString(byte[] md5)
        {
            var sb = new System.Text.StringBuilder();
            foreach (byte data in md5)
            {
                // Two lowercase hex digits per byte; for example, 0x0A becomes 0a.
                sb.Append(data.ToString("x2"));
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Thrown by Read when a chunk's stored MD5 differs from the one computed from its payload.
    /// </summary>
    public class SavedataHashNotMatchException : System.Exception
    {
        public SavedataHashNotMatchException() { }
        public SavedataHashNotMatchException(string message) : base(message) { }
        public SavedataHashNotMatchException(string message, System.Exception inner) : base(message, inner) { }
    }
}
