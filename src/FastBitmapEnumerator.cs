using System;

namespace RalriLin
{
    /// <summary>
    /// Lets foreach visit every pixel of a FastBitmap row by row through its InitCurrentPixel and
    /// GetNextPixel, which lock the bitmap and unlock it after the last pixel.
    /// </summary>
    public unsafe class FastBitmapEnumerator : IDisposable
    {
        private FastBitmap bitmap;
        private PixelData* pCurrentPixel = null;

        public FastBitmapEnumerator(FastBitmap bitmap)
        {
            this.bitmap = bitmap;
            bitmap.InitCurrentPixel();
        }
        public bool MoveNext()
        {
            pCurrentPixel = bitmap.GetNextPixel();
            return pCurrentPixel != null;
        }
        public PixelData* Current
        {
            get
            {
                return pCurrentPixel;
            }
        }
        /// <summary>
        /// Unlocks the bitmap when a loop is left before the last pixel.
        /// </summary>
        public void Dispose()
        {
            if (bitmap.locked)
                bitmap.UnlockBitmap();
        }
    }
}
