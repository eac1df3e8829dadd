using System.Drawing;
using System.Xml.Serialization;

namespace TagTool
{
    /// <summary>
    /// A Color that XmlSerializer stores as its HTML text, e.g. "Gray" or "#1E90FF".
    /// </summary>
    public class XmlColor
    {
        private Color m_Color = Color.Black;

        public XmlColor()
        {
        }

        public XmlColor(Color color)
        {
            m_Color = color;
        }

        [XmlText]
        public string Html
        {
            get { return ColorTranslator.ToHtml(m_Color); }
            // An unknown name or malformed text throws during deserialization.
            set { m_Color = ColorTranslator.FromHtml(value); }
        }

        public override string ToString()
        {
            return Html;
        }

        public static implicit operator Color(XmlColor xmlColor)
        {
            // A null XmlColor gives Color.Empty, not the default Black.
            return (xmlColor == null) ? Color.Empty : xmlColor.m_Color;
        }

        public static implicit operator XmlColor(Color color)
        {
            return new XmlColor(color);
        }
    }
}
