/*
 * Wraps a GDI+ Bitmap for direct pointer access to its pixels as 4-byte PixelData. LockBitmap pins
 * the pixel memory and sets pBase; the indexer, the SetPixel overloads, MergeWith, ColorEqual and
 * the GetNextPixel cursor all read or write through pBase, so they are valid only while the bitmap
 * is locked. InitCurrentPixel locks and starts the cursor, and GetNextPixel walks pixels row by
 * row and unlocks once it passes the last one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RalriLin
{
    public class FastBitmap
    {
        /// <summary>
        /// The wrapped bitmap; Dispose disposes it.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Row length in bytes, computed in LockBitmap as width times 4.
        /// </summary>
        private int stride;
        private int height;
        /// <summary>
        /// Lock handle from LockBits, needed by UnlockBitmap; null when unlocked.
        /// </summary>
        private BitmapData bitmapData;
        /// <summary>
        /// Cursor position for GetNextPixel: column and row of the next pixel to return.
        /// </summary>
        private int xLocation, yLocation;
        /// <summary>
        /// First byte of the locked pixel data; null when unlocked.
        /// </summary>
        unsafe byte* pBase = null;
        /// <summary>
        /// Next pixel GetNextPixel will return.
        /// </summary>
        unsafe PixelData* pCurrentPixel = null;
        /// <summary>
        /// Width in X and height in Y, truncated from the float bounds when the object is built.
        /// </summary>
        private Point size;

        /// <summary>
        /// True between LockBitmap and UnlockBitmap; Duplicate reads it to restore the lock state.
        /// </summary>
        public bool locked;

        public unsafe FastBitmap(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            GraphicsUnit units = GraphicsUnit.Pixel;
            RectangleF bitmapBounds = bitmap.GetBounds(ref units);
            size = new Point((int)bitmapBounds.Width, (int)bitmapBounds.Height);
        }
        public void Save(String filename)
        {
            bitmap.Save(filename, ImageFormat.Jpeg);
        }
        public void Dispose()
        {
            bitmap.Dispose();
        }
        
        public Point Size
        {
            get
            {
                return size;
            }
        }
        public Bitmap Bitmap
        {
            get
            {
                return bitmap;
            }
        }

        /// <summary>
        /// Must be called before GetNextPixel, since the cursor walk depends on the lock and on
        /// pBase.
        /// </summary>
        public unsafe void InitCurrentPixel()
        {
            LockBitmap();
            pCurrentPixel = (PixelData*)pBase;
            xLocation = yLocation = 0;
        }
        /// <summary>
        /// Returns pixels in row-major order, then null after the last one, unlocking the bitmap at
        /// that point. For a 2x2 image, calls return (0,0), (1,0), (0,1), (1,1), then null. A new
        /// row starts through the indexer so that row padding in stride is skipped.
        /// </summary>
        public unsafe PixelData* GetNextPixel()
        {
            if (xLocation == size.X)
            {
                xLocation = 0;
                yLocation++;
                if (yLocation == size.Y)
                {
                    UnlockBitmap();
                    return null;
                }
                pCurrentPixel = this[0, yLocation];
            }
            PixelData* ret = pCurrentPixel;
            xLocation++;
            pCurrentPixel++;
            return ret;
        }


        /// <summary>
        /// Unchecked: no bounds test is done, and the result is only meaningful while pBase is set.
        /// </summary>
        public unsafe PixelData* this[int x, int y]
        {
            get
            {
                // stride is the row length in bytes, not pixels, so y moves whole rows and x moves
                // 4-byte pixels.
                return (PixelData*)(pBase + y * stride + x * sizeof(PixelData));
            }
        }
        public FastBitmapEnumerator GetEnumerator()
        {
            return new FastBitmapEnumerator(this);
        }
        public unsafe void SetPixel(int x, int y, Color c)
        {
            PixelData* pPixel = this[x, y];
            pPixel->red = c.R;
            pPixel->green = c.G;
            pPixel->blue = c.B;
            pPixel->alpha = c.A;
        }
        /// <summary>
        /// Blends the pixel of bmp_m at the same position into this one at a 3:1 weight and forces
        /// full opacity. Self red 200 and other red 100 give (600 + 100) / 4 = 175. Both bitmaps
        /// must be locked.
        /// </summary>
        public unsafe void MergeWith(int x, int y, FastBitmap bmp_m)
        {
            PixelData * self = this[x, y];
            PixelData * pm = bmp_m[x, y];
            int cnt = 3;
            self->alpha = 255;
            self->red = (byte)((self->red * cnt + pm->red) / (1 + cnt));
            self->green = (byte)((self->green * cnt + pm->green) / (1 + cnt));
            self->blue = (byte)((self->blue * cnt + pm->blue) / (1 + cnt));
        }
        /// <summary>
        /// Copies all four channels from (x_c, y_c) of bmp_c to (x, y) here; both must be locked.
        /// </summary>
        public unsafe void SetPixel(int x, int y, FastBitmap bmp_c, int x_c, int y_c)
        {
            PixelData* pPixel = this[x, y];
            PixelData* pPixel_c = bmp_c[x_c, y_c];
            pPixel->red = pPixel_c->red;
            pPixel->green = pPixel_c->green;
            pPixel->blue = pPixel_c->blue;
            pPixel->alpha = pPixel_c->alpha;
        }
        /// <summary>
        /// Exact match on all four channels, with no tolerance.
        /// </summary>
        public unsafe bool ColorEqual(int x, int y, Color c)
        {
            return this[x, y]->alpha == c.A && this[x, y]->red == c.R && this[x, y]->green == c.G && this[x, y]->blue == c.B;
        }
        public unsafe void LockBitmap()
        {
            GraphicsUnit units = GraphicsUnit.Pixel;
            RectangleF bitmapBounds = bitmap.GetBounds(ref units);

            Rectangle bounds = new Rectangle((int)bitmapBounds.X, (int)bitmapBounds.Y, (int)bitmapBounds.Width, (int)bitmapBounds.Height);

            stride = (int)bitmapBounds.Width * sizeof(PixelData);
            height = (int)bitmapBounds.Height;

            // Rounds the row length up to a multiple of 4 bytes.
            if (stride % 4 != 0) stride = 4 * (stride / 4 + 1);

            // Pixels are locked as straight ARGB, so colour channels match Color values.
            bitmapData = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            pBase = (byte*)bitmapData.Scan0.ToPointer();

            locked = true;
        }
        public unsafe void UnlockBitmap()
        {
            bitmap.UnlockBits(bitmapData);
            bitmapData = null;
            pBase = null;
            locked = false;
        }

        /// <summary>
        /// Releases the lock around the copy, then restores the earlier lock state. The copy itself
        /// starts unlocked. LockBits may give a new Scan0, so pixel pointers taken before this call
        /// should not be reused.
        /// </summary>
        public FastBitmap Duplicate()
        {
            bool is_locked = locked;
            FastBitmap ret;
            if (is_locked)
                UnlockBitmap();
            Bitmap b = new Bitmap(this.Bitmap);
            ret = new FastBitmap(b);
            if (is_locked)
                LockBitmap();

            return ret;
        }
    }
}
