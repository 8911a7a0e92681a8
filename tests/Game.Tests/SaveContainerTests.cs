/*
 * Checks that SaveDataChunk writes several named string chunks into one stream and reads a chosen
 * one back by its name. Container writes three chunks into memory with the given option and hash
 * type. The theory reads two of them for each option, and the fact changes one stored byte in an
 * MD5-hashed chunk and expects the read to throw.
 */
using System.IO;
using System.Text;
using Gardador;
using Xunit;

namespace Gardador.SBW.Tests
{
    public class SaveContainerTests
    {
        private static byte[] Container(SaveDataChunk.Option option, SaveDataChunk.HashType hash)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    SaveDataChunk.WriteString(writer, "SUMM", 0, "{\"summary\":1}", option, hash);
                    SaveDataChunk.WriteString(writer, "SYST", 0, "{\"system\":2}", option, hash);
                    SaveDataChunk.WriteString(writer, "GAME", 0, "{\"sushiCoinCount\":42,\"stages\":[1,2,3,4,5,6,7,8]}", option, hash);
                }
                // Disposing the writer also closes the stream, but MemoryStream.ToArray still
                // returns its bytes after it is closed.
                return stream.ToArray();
            }
        }

        [Theory]
        [InlineData(SaveDataChunk.Option.Encrypt)]
        [InlineData(SaveDataChunk.Option.Compress)]
        [InlineData(SaveDataChunk.Option.None)]
        public void EachChunkIsFoundByNameAndDecodedWhole(SaveDataChunk.Option option)
        {
            var data = Container(option, SaveDataChunk.HashType.None);

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                Assert.Equal("{\"sushiCoinCount\":42,\"stages\":[1,2,3,4,5,6,7,8]}", SaveDataChunk.ReadString(reader, "GAME"));
            }
            // A new reader starts again at position 0, so finding SYST does not depend on where
            // the GAME read stopped.
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                Assert.Equal("{\"system\":2}", SaveDataChunk.ReadString(reader, "SYST"));
            }
        }

        [Fact]
        public void ATamperedChunkFailsItsHash()
        {
            // With Option.None the test relies on the summary text being stored as plain UTF-8
            // bytes that IndexOf can find.
            var data = Container(SaveDataChunk.Option.None, SaveDataChunk.HashType.MD5);
            var text = Encoding.UTF8.GetBytes("\"summary\":1");
            var at = IndexOf(data, text);
            // The match is 11 bytes long, so at + 9 is its colon; the text is changed but keeps
            // its length.
            data[at + 11 - 2] = (byte)'9';

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                Assert.Throws<SavedataHashNotMatchException>(() => SaveDataChunk.ReadString(reader, "SUMM"));
            }
        }

        /// <summary>
        /// Finds the first place where part occurs in data, or returns -1. The loop bound keeps i +
        /// j inside the array.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] part)
        {
            for (var i = 0; i + part.Length <= data.Length; i++)
            {
                var j = 0;
                while (j < part.Length && data[i + j] == part[j]) j++;
                if (j == part.Length) return i;
            }
            return -1;
        }
    }
}
