/*
 * Tests FastBitmap's pixel editing and traversal on small 3 by 2 bitmaps. The first test edits
 * locked bitmaps and checks the results through GDI+ after unlocking. It also checks Duplicate and
 * saving as JPEG. The second test checks that a manual walk and a foreach loop both visit pixels
 * in row order, and that both leave the bitmap unlocked, even when the loop stops early.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace RalriLin.Tests
{
    public unsafe class FastBitmapTests
    {
        [Fact]
        public void PixelsAreEditedThenSavedAndDuplicated()
        {
            FastBitmap fb = new FastBitmap(new Bitmap(3, 2));
            FastBitmap other = new FastBitmap(new Bitmap(3, 2));
            fb.LockBitmap();
            other.LockBitmap();
            fb.SetPixel(0, 0, Color.FromArgb(255, 200, 200, 200));
            other.SetPixel(0, 0, Color.FromArgb(255, 100, 100, 100));
            other.SetPixel(2, 1, Color.FromArgb(255, 1, 2, 3));
            // Merging grey 100 over grey 200 at the origin must give 175, as asserted after
            // unlocking, so the merge blends the two pixels rather than copying one.
            fb.MergeWith(0, 0, other);
            fb.SetPixel(1, 1, other, 2, 1);
            Assert.True(fb.ColorEqual(1, 1, Color.FromArgb(255, 1, 2, 3)));
            // A difference of a single unit in blue fails, so ColorEqual compares exactly, with no
            // tolerance.
            Assert.False(fb.ColorEqual(1, 1, Color.FromArgb(255, 1, 2, 4)));
            // Unlocking comes before Bitmap.GetPixel, which GDI+ refuses while the bitmap's bits
            // are locked.
            fb.UnlockBitmap();
            other.UnlockBitmap();

            Assert.Equal(Color.FromArgb(255, 175, 175, 175), fb.Bitmap.GetPixel(0, 0));
            Assert.Equal(Color.FromArgb(255, 1, 2, 3), fb.Bitmap.GetPixel(1, 1));

            FastBitmap copy = fb.Duplicate();
            Assert.False(fb.locked);
            Assert.Equal(new Point(3, 2), copy.Size);
            Assert.Equal(Color.FromArgb(255, 1, 2, 3), copy.Bitmap.GetPixel(1, 1));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            copy.Save(path);
            using (Image saved = Image.FromFile(path))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, saved.RawFormat);
                Assert.Equal(new Size(3, 2), saved.Size);
            }
            File.Delete(path);
        }

        [Fact]
        public void WalkVisitsEveryPixelOnceInRowOrder()
        {
            Bitmap bitmap = new Bitmap(3, 2);
            List<byte> expected = new List<byte>();
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 3; x++)
                {
                    // Each pixel's red value is 10 times its row-order index, giving 0, 10, 20 in
                    // the top row and 30, 40, 50 below. Any other visiting order breaks the list
                    // comparison.
                    bitmap.SetPixel(x, y, Color.FromArgb(255, 10 * (3 * y + x), 0, 0));
                    expected.Add((byte)(10 * (3 * y + x)));
                }
            FastBitmap fb = new FastBitmap(bitmap);
            // Walking twice shows that InitCurrentPixel restarts the walk, and that GetNextPixel
            // returns null and unlocks the bitmap after the sixth pixel.
            for (int walk = 0; walk < 2; walk++)
            {
                List<byte> seen = new List<byte>();
                fb.InitCurrentPixel();
                for (PixelData* p = fb.GetNextPixel(); p != null; p = fb.GetNextPixel())
                    seen.Add(p->red);
                Assert.Equal(expected, seen);
                Assert.False(fb.locked);
            }

            List<byte> each = new List<byte>();
            foreach (PixelData* p in fb)
                each.Add(p->red);
            Assert.Equal(expected, each);
            Assert.False(fb.locked);

            // Leaving foreach with break disposes the enumerator, and its Dispose unlocks the
            // bitmap that the unfinished walk left locked.
            foreach (PixelData* p in fb)
                break;
            Assert.False(fb.locked);
        }
    }
}
