/*
 * Creates a temp folder holding a noisy PNG over 1 MiB and a file of exactly 1 MiB, then runs the
 * Compress_Images entry point with that folder as the working directory. Afterwards it checks that
 * the large PNG was written under "compressed" as WebP of at most 1 MiB and that the exact-size
 * file was not written there.
 */
using System;
using System.IO;
using System.Reflection;
using ImageMagick;
using Xunit;

namespace Compress_Images.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void CompressesPngsOver1MbAndSkipsTheRest()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            using (var noise = new MagickImage(MagickColors.Gray, 1000, 800))
            {
                noise.AddNoise(NoiseType.Random);
                noise.Write(Path.Combine(folder, "big.png"), MagickFormat.Png);
            }
            Assert.True(new FileInfo(Path.Combine(folder, "big.png")).Length > 1048576);
            // Exactly 1048576 bytes sits on the limit, so it is not over it.
            File.WriteAllBytes(Path.Combine(folder, "exact.png"), new byte[1048576]);

            string before = Directory.GetCurrentDirectory();
            // The entry point is invoked without arguments, so the folder is supplied as the
            // working directory.
            Directory.SetCurrentDirectory(folder);
            try
            {
                Assembly.Load("Compress_Images").EntryPoint!.Invoke(null, null);
            }
            catch (TargetInvocationException e) when (e.InnerException is InvalidOperationException)
            {
                // Console.ReadKey throws once all the work is done when input is not a console.
            }
            finally
            {
                // Restoring the working directory keeps later code from running inside the temp
                // folder.
                Directory.SetCurrentDirectory(before);
            }

            string compressed = Path.Combine(folder, "compressed", "big.png");
            Assert.True(new FileInfo(compressed).Length <= 1048576);
            Assert.Equal(MagickFormat.WebP, new MagickImageInfo(compressed).Format);
            Assert.False(File.Exists(Path.Combine(folder, "compressed", "exact.png")));
        }
    }
}
