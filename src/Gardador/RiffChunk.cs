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

        public int PayloadSize
        {
            // Each sub-chunk adds an 8-byte header (id and size). For example, chunks of 16 and 24
            // bytes give 4 + 24 + 32 = 60.
            get { return 4 + Chunks.Select(c => 8 + c.PayloadSize).Sum(); }
        }

        public List<IWaveFileChunk> Chunks { get; private set; }

        public RiffChunk(byte[] payload)
        {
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
