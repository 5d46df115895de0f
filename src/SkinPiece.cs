/*
 * Describes one skin piece for XML: a name, a capture area size and offset, and a bitmap that is
 * written as an Image element holding the encoded image bytes.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace RalriLin
{
    [XmlRoot("SkinPiece", Namespace="", IsNullable=false)]
    public class SkinPiece
    {
        public string Name;
        [XmlIgnore]
        public System.Drawing.Size SkinSize;
        public System.Drawing.Size CaptureAreaSize;
        public System.Drawing.Point CaptureAreaOffset;
        [XmlIgnore]
        public Bitmap SkinImage;
        /// <summary>
        /// Only path through which the bitmap reaches XML. The getter encodes SkinImage with the
        /// Bitmap TypeConverter and returns null when there is no image. The setter decodes the
        /// bytes and sets SkinSize from the result. A null or empty value clears SkinImage but
        /// leaves SkinSize unchanged.
        /// </summary>
        [XmlElementAttribute("Image")]
        public byte[] ImageByteArray
        {
            get
            {
                if (SkinImage == null)
                    return null;

                System.ComponentModel.TypeConverter cvt = System.ComponentModel.TypeDescriptor.GetConverter(SkinImage.GetType());
                return (System.Byte[])cvt.ConvertTo(SkinImage, typeof(System.Byte[]));
            }
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(value);
                    SkinImage = new Bitmap(ms);
                    SkinSize = SkinImage.Size;
                }
                else
                {
                    SkinImage = null;
                }
            }
        }
    }

}
