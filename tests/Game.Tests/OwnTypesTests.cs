/*
 * Exercises game types without scenes. The save tests run the load chain on files whose game
 * section is empty or cut short. The achievement service is tested while Steam is not initialized.
 * The damage receiver is checked filtering by layer. Loop points are read from a WAVE file's smpl
 * chunk. The wave tests build their own RIFF file in the test's DataPath through WriteWave, and
 * its Chunk helper frames each chunk as id, length and payload.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UniRx;
using UnityEngine;
using Xunit;

namespace Gardador.SBW.Tests
{
    public class OwnTypesTests : EngineTest
    {
        // The load steps as SaveLoadEvent runs them, on a file whose chunks decode but whose game section
        // is empty (not loaded, no error code) or cut short (broken).
        [Theory]
        [InlineData("", GameLoadResult.LoadError.None)]
        [InlineData("{\"sushiCoinCount\":4", GameLoadResult.LoadError.FileBroken)]
        public void AGameSectionThatIsEmptyOrCutShortIsNotLoaded(string gameJson, GameLoadResult.LoadError error)
        {
            // Resetting the static flag lets Initialize run again for this test.
            SavefileService.initialized = false;
            SavefileService.Initialize();
            var memory = new byte[128 * 1024];
            var json = new JsonSaveData { summaryJson = "{}", systemJson = "{}", gameJson = gameJson };
            SavefileWriter.Write("save00.dat", memory, SaveLoadDetail.MakeSaveDataMemory(memory, json));

            // Success starts true, so a false result shows that one of the three steps below
            // cleared it. All of them write into this one object.
            var result = new GameLoadResult { Success = true };
            var loaded = SaveLoadDetail.BinaryToLoadDataJson(SaveLoadDetail.ReadSaveData("save00.dat", result), result);
            SaveLoadDetail.LoadFromJson(loaded, new GameSaveData(), new SystemSaveData(), result);

            Assert.Equal((false, error), (result.Success, result.Error));
            Assert.Null(result.GameSave);
        }

        [Fact]
        public void AchievementServiceStaysUninitializedWhileSteamIsNot()
        {
            var service = new AchievementService();
            var announced = false;
            service.OnInitialized(() => announced = true);

            service.Initialize();
            // Thirty frames leave time for any deferred start-up. The Unlock that follows must
            // then have no effect while uninitialized.
            Frames(30);
            service.Unlock(AchievementID.SnowlandDefence);
            Frames(2);

            Assert.False(service.Initialized);
            Assert.False(announced);
            Assert.False(service.IsUnlocked(AchievementID.SnowlandDefence));
        }

        [Theory]
        [InlineData(DamageLayer.Enemy, DamageLayer.Enemy, true)]
        [InlineData(DamageLayer.Enemy, DamageLayer.Player, false)]
        [InlineData(DamageLayer.All, DamageLayer.Enemy, true)]
        [InlineData(DamageLayer.All, DamageLayer.Player, true)]
        [InlineData(DamageLayer.None, DamageLayer.Enemy, false)]
        [InlineData(DamageLayer.None, DamageLayer.Player, false)]
        [InlineData(DamageLayer.Player | DamageLayer.SnowBall, DamageLayer.SnowBall, true)]
        public void DamageRecieverTakesOnlyDamageAimedAtItsLayer(DamageLayer targets, DamageLayer layer, bool taken)
        {
            var reciever = new GameObject("reciever").AddComponent<DamageReciever>();
            // Writes the receiver's serialized layer field from JSON holding the enum's integer.
            JsonUtility.FromJsonOverwrite("{\"layer\":" + (int)layer + "}", reciever);
            var published = new List<RecievedDamage>();
            reciever.OnRecieved.Subscribe(published.Add);
            // A target of None is given as Damage.Empty. As the last row shows, a hit needs the
            // targets to include the receiver's layer among their flags.
            var damage = targets == DamageLayer.None ? Damage.Empty : new Damage(5f, targets);

            var result = reciever.ApplyDamage(damage);

            Assert.Equal(taken, result.IsHit);
            Assert.Equal(taken ? 1 : 0, published.Count);
            Assert.All(published, recieved => Assert.Same(damage, recieved.Damage));
        }

        [Fact]
        public void LoopPointsAreReadFromTheSmplChunkOfAWaveFile()
        {
            var path = WriteWave(true);

            IWaveFileChunk chunk;
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                chunk = WaveFileChunkReader.Read(reader);
            }

            var sampler = ((RiffChunk)chunk).Chunks.OfType<SamplerChunk>().Single();
            // These starts, ends and play counts are the two loop records WriteWave writes.
            Assert.Equal(new uint[] { 1000, 6000 }, sampler.SampleLoops.Select(loop => loop.Start));
            Assert.Equal(new uint[] { 5000, 9000 }, sampler.SampleLoops.Select(loop => loop.End));
            Assert.Equal(new uint[] { 0, 3 }, sampler.SampleLoops.Select(loop => loop.PlayCount));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AWaveFileLoopsWhenItHasASmplChunk(bool withSampler)
        {
            Assert.Equal(withSampler, WaveFileChunkReader.IsLoopWaveFile(WriteWave(withSampler)));
        }

        private string WriteWave(bool withSampler)
        {
            var body = new MemoryStream();
            using (var writer = new BinaryWriter(body, Encoding.ASCII, true))
            {
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));
                Chunk(writer, "fmt ", format =>
                {
                    // The fmt fields: PCM, one channel, 44100 Hz, byte rate 44100×1×16/8 = 88200,
                    // block align 2, 16 bits.
                    format.Write((short)1);
                    format.Write((short)1);
                    format.Write(44100);
                    format.Write(88200);
                    format.Write((short)2);
                    format.Write((short)16);
                });
                Chunk(writer, "data", data => data.Write(new byte[64]));
                if (withSampler)
                {
                    Chunk(writer, "smpl", sampler =>
                    {
                        // The smpl header is nine values: manufacturer, product, sample period
                        // (about 1e9/44100 ns), unity note, pitch fraction, SMPTE format and
                        // offset, then two loops and four bytes of sampler data.
                        foreach (var value in new uint[] { 0, 0, 22675, 60, 0, 0, 0, 2, 4 })
                        {
                            sampler.Write(value);
                        }
                        // Two loop records of six values each: cue id, type, start, end, fraction
                        // and play count.
                        foreach (var value in new uint[] { 0, 0, 1000, 5000, 0, 0, 1, 0, 6000, 9000, 0, 3 })
                        {
                            sampler.Write(value);
                        }
                        sampler.Write(new byte[4]);
                    });
                }
            }
            var path = Path.Combine(DataPath, withSampler ? "loop.wav" : "once.wav");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts the "WAVE" tag plus every chunk. No pad bytes are needed
                // because each payload is even: 16, 64 and 9×4+12×4+4 = 88.
                writer.Write((int)body.Length);
                writer.Write(body.ToArray());
            }
            return path;
        }

        private static void Chunk(BinaryWriter writer, string id, System.Action<BinaryWriter> write)
        {
            var payload = new MemoryStream();
            using (var payloadWriter = new BinaryWriter(payload))
            {
                write(payloadWriter);
            }
            // The payload is written first so its length is known before the header.
            var bytes = payload.ToArray();
            writer.Write(Encoding.ASCII.GetBytes(id));
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }
    }
}
