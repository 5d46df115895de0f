/*
 * Checks PixelData's threshold comparison against another PixelData and against a Color, and
 * checks its grayscale value.
 */
using System.Drawing;
using Xunit;

namespace RalriLin.Tests
{
    public class PixelDataTests
    {
        [Fact]
        public void EqualWithinThresholdAndGrayscale()
        {
            PixelData p = new PixelData { alpha = 100, red = 100, green = 100, blue = 100 };
            PixelData near = new PixelData { alpha = 100, red = 110, green = 95, blue = 100 };
            PixelData far = new PixelData { alpha = 100, red = 100, green = 100, blue = 111 };
            Assert.True(p.Equal(near, 10));
            // Red off by 10 and green off by 5 still match, but blue off by 11 does not. So the
            // limit of 10 is inclusive and applies to each channel; the Color case with alpha 89
            // shows that alpha counts too.
            Assert.False(p.Equal(far, 10));
            Assert.True(p.Equal(Color.FromArgb(100, 110, 95, 100), 10));
            Assert.False(p.Equal(Color.FromArgb(89, 100, 100, 100), 10));

            PixelData mixed = new PixelData { red = 10, green = 100, blue = 200 };
            Assert.Equal(84, mixed.ConvertToGrayscale());
        }
    }
}
