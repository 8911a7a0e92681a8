using System.Collections.Generic;
using System.IO;

namespace Gardador
{
    /// <summary>
    /// The sampler chunk of a WAV file: nine little-endian 32-bit header values, then the loops.
    /// </summary>
    public class SamplerChunk : IWaveFileChunk
    {
        public const string Id = "smpl";

        string IWaveFileChunk.Id => Id;

        public int PayloadSize { get; private set; }

        public List<SampleLoop> SampleLoops { get; private set; }

        public SamplerChunk(byte[] payload)
        {
            PayloadSize = payload.Length;
            SampleLoops = new List<SampleLoop>();
            using (var stream = new MemoryStream(payload))
            using (var reader = new BinaryReader(stream))
            {
                // Skips manufacturer, product, sample period, MIDI unity note, MIDI pitch
                // fraction, SMPTE format and SMPTE offset.
                stream.Position = 7 * 4;
                uint loopCount = reader.ReadUInt32();
                // The sampler data size: that data follows the loops and is not used.
                reader.ReadUInt32();
                for (uint i = 0; i < loopCount; i++)
                {
                    SampleLoops.Add(new SampleLoop(reader));
                }
            }
        }

        public class SampleLoop
        {
            public uint CuePointId { get; private set; }
            public uint Type { get; private set; }
            public uint Start { get; private set; }
            public uint End { get; private set; }
            public uint Fraction { get; private set; }
            public uint PlayCount { get; private set; }

            public SampleLoop(BinaryReader reader)
            {
                CuePointId = reader.ReadUInt32();
                Type = reader.ReadUInt32();
                Start = reader.ReadUInt32();
                End = reader.ReadUInt32();
                Fraction = reader.ReadUInt32();
                PlayCount = reader.ReadUInt32();
            }
        }
    }
}
