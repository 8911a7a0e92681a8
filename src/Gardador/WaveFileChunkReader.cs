/*
 * Parses RIFF data: each chunk is a 4-byte ASCII id, a 32-bit little-endian size and a payload,
 * and the id decides whether a RiffChunk or a SamplerChunk is built. RiffChunk calls Read again
 * for its sub-chunks. IsLoopWaveFile reads a whole file this way and checks whether the top chunk
 * holds a sampler chunk.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Gardador
{
    public static class WaveFileChunkReader
    {
        public static IWaveFileChunk Read(BinaryReader reader)
        {
            string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
            int payloadSize = reader.ReadInt32();
            // At the end of the stream ReadBytes returns fewer bytes than requested rather than
            // throwing.
            byte[] payload = reader.ReadBytes(payloadSize);
            switch (id)
            {
                case RiffChunk.Id:
                    return new RiffChunk(payload);
                case SamplerChunk.Id:
                    return new SamplerChunk(payload);
                default:
                    // The payload of an unknown chunk has already been consumed, so the next Read
                    // starts at the following chunk header.
                    return null;
            }
        }

        /// <summary>
        /// 指定されたファイルから「smpl」チャンクを読み取ります。
        /// </summary>
        /// <returns>「smpl」チャンクが存在した場合は true を返す。</returns>
        public static bool IsLoopWaveFile(string fullPath)
        {
            var fileInfo = new System.IO.FileInfo(fullPath);
            if (fileInfo == null)
            {
                Debug.Log("fileInfo is null");
                return false;
            }

            byte[] file;
            using (var stream = fileInfo.OpenRead())
            {
                // The whole file is loaded into memory before parsing.
                file = new byte[fileInfo.Length];
                stream.Read(file, 0, (int) fileInfo.Length);
            }

            using (var stream = new MemoryStream(file))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                // If the data does not begin with a RIFF chunk, the cast or the Chunks access
                // throws.
                var riffChunk = (RiffChunk) Read(reader);
                var samplerChunk = riffChunk.Chunks.OfType<SamplerChunk>().FirstOrDefault();
                if (samplerChunk != null)
                {
                    var sampleLoops = samplerChunk.SampleLoops.FirstOrDefault();

                    return true;
                }
            }

            return false;
        }
    }
}
