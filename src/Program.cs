/*
 * Converts every PNG in the working directory larger than 1 MB to WebP, repeatedly shrinking the
 * image until the encoded bytes fit that limit, and saves the results in a "compressed" subfolder;
 * smaller files are skipped and not copied.
 */
using System;
using System.IO;
using ImageMagick;
namespace Compress_Images
{
    class Program
    {
        private const long MaxFileSizeBytes = 1 * 1024 * 1024; // 1MB
        static void Main()
        {
            string root = Directory.GetCurrentDirectory();
            string outputFolder = Path.Combine(root, "compressed");
            Directory.CreateDirectory(outputFolder);

            string[] pngFiles = Directory.GetFiles(root, "*.png");

            foreach (var file in pngFiles)
            {
                FileInfo info = new FileInfo(file);
                // A file of exactly 1,048,576 bytes counts as small enough.
                if (info.Length <= MaxFileSizeBytes)
                {
                    Console.WriteLine($"[✓] Пропущен (меньше 1MB): {info.Name}");
                    continue;
                }

                using (var image = new MagickImage(file))
                {
                    image.Format = MagickFormat.WebP;
                    image.Strip();
                    image.Quality = 100;
                    image.Settings.SetDefine(MagickFormat.WebP, "compression-level", "9");
                    image.Settings.SetDefine(MagickFormat.WebP, "filter", "5");

                    int currentScale = 100;

                    while (true)
                    {
                        using (var ms = new MemoryStream())
                        {
                            image.Write(ms);
                            var sizeKb = ms.Length / 1024;

                            // The scale is checked before it is lowered, so the last attempt runs
                            // at 25 and is written even if still over the limit.
                            if (ms.Length <= MaxFileSizeBytes || currentScale < 30)
                            {
                                // The output keeps the original .png name although it holds WebP
                                // data.
                                string outPath = Path.Combine(outputFolder, info.Name);
                                File.WriteAllBytes(outPath, ms.ToArray());
                                Console.WriteLine($"[✓] Сжат: {info.Name} → {sizeKb} KB");
                                break;
                            }

                            currentScale -= 5;
                            // Each resize applies to the already shrunk image, so steps compound:
                            // 95% then 90% gives 85.5% of the original size.
                            image.Resize(new Percentage(currentScale));
                        }
                    }
                }
            }

            Console.WriteLine("\nГотово! Все сжатые файлы — в папке /compressed");
            Console.ReadKey();
        }
    }
}
