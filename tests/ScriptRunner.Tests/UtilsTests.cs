namespace Quest.ZendeRel.ScriptRunner.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using Xunit;

    public class UtilsTests
    {
        [Fact]
        public void CompressWritesGzipOfTheFile()
        {
            String file = Path.GetTempFileName();
            // 100000 random bytes span two 64 KiB chunks (65536 + 34464), so the chunk loop in
            // ReadAllBytes is exercised.
            byte[] data = new byte[100000];
            new Random(1).NextBytes(data);
            File.WriteAllBytes(file, data);

            Utils.Compress(file);

            using (var gz = new GZipStream(File.OpenRead(file + ".gz"), CompressionMode.Decompress))
            using (var ms = new MemoryStream())
            {
                gz.CopyTo(ms);
                Assert.Equal(data, ms.ToArray());
            }
        }

        [Fact]
        public void SkipAndTakeStopAtTheEnd()
        {
            String[] src = new String[] { "a", "b", "c" };

            Assert.Equal(new String[] { "c" }, Utils.Array_Skip(src, 2));
            // A count past the end gives an empty array rather than throwing.
            Assert.Empty(Utils.Array_Skip(src, 5));
            Assert.Equal(new String[] { "a", "b" }, Utils.Array_Take(src, 2));
            // A count above the length returns the whole array.
            Assert.Equal(src, Utils.Array_Take(src, 5));
        }
    }
}
