/*
 * Compresses byte arrays with DeflateStream and inflates them into a buffer whose size the caller
 * must know in advance; null input gives null.
 */
using System.IO;
using System.IO.Compression;

namespace Gardador
{
    public class Deflate
    {
        public static byte[] Compress(byte[] source)
        {
            if (source == null)
            {
                return null;
            }
            
            //圧縮
            using (var ms = new MemoryStream())
            {
                using (var ds = new DeflateStream(ms, CompressionMode.Compress,true))
                {
                    ds.Write(source, 0, source.Length);
                    // Closing flushes the final compressed block, and leaveOpen true keeps ms
                    // usable for ToArray.
                    ds.Close();
                    
                    return ms.ToArray();
                }
            }
        }
        
        public static byte[] Decompress(int buffSize, byte[] source)
        {
            if (source == null)
            {
                return null;
            }
            
            // buffSize must be the original length: a smaller value truncates the output and a
            // larger one leaves zero bytes at the end.
            var decompression = new byte[buffSize];
            
            //解凍
            using (var ms = new MemoryStream(source))
            {
                using (var ds = new DeflateStream(ms, CompressionMode.Decompress,true))
                {
                    int offset = 0;
                    int read;
                    // Loops because Read can return less than requested.
                    while (offset < decompression.Length &&
                           (read = ds.Read(decompression, offset, decompression.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                    ds.Close();
                }
            }
            
            return decompression;
        }
    }
}
