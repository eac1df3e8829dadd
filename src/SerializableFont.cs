using System.Drawing;

namespace TagTool
{
    /// <summary>
    /// A Font that XmlSerializer stores as family, size in points and style.
    /// </summary>
    public class SerializableFont
    {
        public string FontFamily { get; set; }
        public float Size { get; set; }
        public FontStyle Style { get; set; }

        /// <summary>
        /// XmlSerializer needs the parameterless constructor to create the object.
        /// </summary>
        public SerializableFont()
        {
        }

        public SerializableFont(Font font)
        {
            FontFamily = font.FontFamily.Name;
            // Stored in points, the unit the Font constructor below assumes, so fonts in other
            // units come back in points.
            Size = font.SizeInPoints;
            Style = font.Style;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}pt", FontFamily, Size);
        }

        public static implicit operator Font(SerializableFont font)
        {
            // Null passes through both conversions.
            return (font == null) ? null : new Font(font.FontFamily, font.Size, font.Style);
        }

        public static implicit operator SerializableFont(Font font)
        {
            return (font == null) ? null : new SerializableFont(font);
        }
    }
}
