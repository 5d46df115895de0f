/*
 * Runs the library on one image file named by the first argument and writes all output into the
 * folder named by the second. It first walks the pixels through FastBitmap and prints pixel
 * statistics. It then saves a SkinPiece and a Settings object as XML files in that folder and
 * loads each back, so the printed values are the ones read from disk. Finally it writes a
 * duplicate of the bitmap. It returns 1 when there are fewer than two arguments and 0 once all
 * three files are written.
 */
using System;
using System.Drawing;
using System.IO;

namespace RalriLin
{
    /// <summary>
    /// Uses the library's classes on one picture: walks its pixels, stores it as a skin piece, keeps
    /// its size in the settings and saves a duplicate as JPEG.
    /// </summary>
    public class Program
    {
        public static unsafe int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <image file> <output folder>");
                return 1;
            }
            // An existing folder is accepted here, so the program can be run again into the same
            // folder.
            Directory.CreateDirectory(args[1]);
            FastBitmap fb = new FastBitmap(new Bitmap(args[0]));

            PixelData first = new PixelData();
            int count = 0, near = 0;
            long grey = 0;
            foreach (PixelData* p in fb)
            {
                // The first pixel visited is the top-left one. Because it is then compared with
                // itself, near is always at least 1.
                if (count++ == 0)
                    first = *p;
                if (p->Equal(first, 10))
                    near++;
                // Grey levels are summed in a long, which leaves room for a large image's total
                // before it is divided by count to get the mean.
                grey += p->ConvertToGrayscale();
            }
            Console.WriteLine("{0} of {1} pixels within 10 of the first; mean grey {2:F1}", near, count, (double)grey / count);

            string piecePath = Path.Combine(args[1], "skin.xml");
            SkinPiece piece = new SkinPiece();
            piece.Name = Path.GetFileNameWithoutExtension(args[0]);
            piece.SkinImage = fb.Bitmap;
            ObjectXMLSerializer ser = new ObjectXMLSerializer();
            ser.Save(piece, piecePath);
            // A fresh SkinPiece is passed to Load, so the name and size printed next come from the
            // file and not from the object built above.
            piece = (SkinPiece)ser.Load(new SkinPiece(), piecePath);
            Console.WriteLine("skin piece {0}: {1}", piece.Name, piece.SkinSize);

            string settingsPath = Path.Combine(args[1], "settings.xml");
            Settings settings = new Settings();
            settings.DefaultCaptureSize = fb.Bitmap.Size;
            settings.Save(settingsPath);
            settings = Settings.Load(settingsPath);
            Console.WriteLine("settings: capture size {0}, position {1}, skin '{2}', mode {3}, save to {4} as {5}",
                settings.DefaultCaptureSize, settings.Position, settings.SkinFileName, settings.SkinMode,
                settings.DefaultSavePath, settings.DefaultSaveFormat);

            string jpegPath = Path.Combine(args[1], "duplicate.jpg");
            fb.Duplicate().Save(jpegPath);
            Console.WriteLine("saved {0}, {1} and {2}", piecePath, settingsPath, jpegPath);
            return 0;
        }
    }
}
