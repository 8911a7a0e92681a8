using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Gardador
{
    /// <summary>
    /// RIFF container whose payload is a 4-byte form type followed by sub-chunks.
    /// </summary>
    public class RiffChunk : IWaveFileChunk
    {
        public const string Id = "RIFF";

        string IWaveFileChunk.Id => Id;

        /// <summary>
        /// The whole payload as read, so sub-chunks stored as null count too. Each sub-chunk adds
        /// an 8-byte header (id and size). For example, chunks of 16 and 24 bytes give
        /// 4 + 24 + 32 = 60.
        /// </summary>
        public int PayloadSize { get; private set; }

        public List<IWaveFileChunk> Chunks { get; private set; }

        public RiffChunk(byte[] payload)
        {
            PayloadSize = payload.Length;
            Chunks = new List<IWaveFileChunk>();
            using (var stream = new MemoryStream(payload))
            using (var reader = new BinaryReader(stream))
            {
                var format = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4));
                // Reads sub-chunks until the payload is used up. Chunks with ids other than RIFF
                // and smpl are stored as null.
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    Chunks.Add(WaveFileChunkReader.Read(reader));
                }
            }
        }
    }
}
