/*
 * Lays out one 32-bit pixel as blue, green, red, alpha bytes, the order of locked Format32bppArgb
 * memory, and compares colours by their largest channel gap.
 */
using System;
using System.Drawing;

namespace RalriLin
{
    public struct PixelData
    {
        public byte blue;
        public byte green;
        public byte red;
        public byte alpha;

        /// <summary>
        /// (10,20,30,255) against (13,20,25,255) has a largest gap of 5, so it counts as equal for
        /// thres 5 or more.
        /// </summary>
        public bool Equal(PixelData data, int thres)
        {
            int diff = Math.Max(Math.Max(Math.Abs(alpha - data.alpha), Math.Abs(red - data.red)), Math.Max(Math.Abs(green - data.green), Math.Abs(blue - data.blue)));
            return diff <= thres;
        }
        public bool Equal(Color c, int thres)
        {
            int diff = Math.Max(Math.Max(Math.Abs(alpha - c.A), Math.Abs(red - c.R)), Math.Max(Math.Abs(green - c.G), Math.Abs(blue - c.B)));
            return diff <= thres;
        }

        public byte ConvertToGrayscale()
        {

            // The weights sum to 1, so the result stays within 0 to 255; the cast drops the
            // fraction.
            return (byte)((0.299 * red) + (0.587 * green) + (0.114 * blue));
        }
    }
}
