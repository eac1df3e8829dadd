/*
 * Describes one text or image element of a printed layout: its data template, a rectangle centred
 * on an offset, alignment, rotation, font and colour. AddSupportedProperties records which objects
 * a template may reference, and GetData fills {{Parent: Property}} placeholders by reflection from
 * a target array given in the same order. Draw uses this to render text through a temporary bitmap
 * that is rotated before drawing, or to load an image file whose path is the filled data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace TagTool {
    public class TextField : SettingsBase {
        #region Enums
        public enum FieldType { Text, Image };
        /// <summary>
        /// Each value equals a StringAlignment or RotateFlipType member, so GetStringFormat and
        /// RotateFlip can cast directly.
        /// </summary>
        public enum HAlign { Left = StringAlignment.Near, Center = StringAlignment.Center, Right = StringAlignment.Far };
        public enum VAlign { Top = StringAlignment.Near, Middle = StringAlignment.Center, Bottom = StringAlignment.Far };
        public enum TextRotation { None = RotateFlipType.RotateNoneFlipNone, Rotate90 = RotateFlipType.Rotate90FlipNone,
            Rotate180 = RotateFlipType.Rotate180FlipNone, Rotate270 = RotateFlipType.Rotate270FlipNone };
        #endregion

        #region Properties
        public FieldType Type { get; set; }
        public DrawingScope Scope { get; set; }
        public string Data { get; set; }
        public RectangleF Rectangle { get; set; }
        public HAlign TextAlign { get; set; }
        public VAlign LineAlign { get; set; }
        public TextRotation Rotation { get; set; }
        public SerializableFont Font { get; set; }
        public XmlColor FontColor { get; set; }
        public List<PropertyList> SupportedProperties { get; set; }
        #endregion

        #region Constructor / Destructor
        public TextField() : base() {
            Type = FieldType.Text;
            Scope = DrawingScope.Front;
            Rectangle = new RectangleF();
            Rotation = TextRotation.None;
            TextAlign = HAlign.Center;
            LineAlign = VAlign.Middle;
            Font = new Font("Arial", 10, FontStyle.Regular);
            FontColor = Color.Black;
            SupportedProperties = new List<PropertyList>();
        }
        public TextField(string data, RectangleF rectangle, TextField.FieldType type = FieldType.Text, DrawingScope scope = DrawingScope.Front) : this() {
            Type = type;
            Data = data;
            Rectangle = rectangle;
            Scope = scope;
        }
        public TextField(string data, RectangleF rectangle, TextRotation rotation, Font font, Color fontColor, HAlign textAlign = HAlign.Center, DrawingScope scope = DrawingScope.Front) : this(data, rectangle, FieldType.Text, scope) {
            Rotation = rotation;
            Font = font;
            FontColor = fontColor;
            TextAlign = textAlign;
        }
        #endregion

        #region Methods
        public StringFormat GetStringFormat() {
            return new StringFormat() {Alignment = (StringAlignment)TextAlign, LineAlignment = (StringAlignment)LineAlign};
        }

        /// <summary>
        /// For "{{Tray: First Bib Number}}", spaces are removed to give parent "Tray" and property
        /// "FirstBibNumber". Both are matched case-insensitively, and the value is read from
        /// targets[ObjectArrayIndex]. Every occurrence of that exact placeholder text is replaced.
        /// Placeholders with no matching parent or property stay as written.
        /// </summary>
        public string GetData(object[] targets) {
            if(targets == null || targets.Length == 0)
                return Data;

            Regex rgx = new Regex(@"{{\s*((?<parentName>[\w ]+)\s*:)?\s*(?<propertyName>[\w ]+)\s*}}", RegexOptions.Compiled);
            string ret = Data;
            foreach(Match match in rgx.Matches(Data)) {
                //Get Component
                string parentName = match.Groups["parentName"].Value.Replace(" ", "");
                string propertyName = match.Groups["propertyName"].Value.Replace(" ", "");

                PropertyList propList = SupportedProperties.Find((e) => { return e.ParentName.Equals(parentName, StringComparison.OrdinalIgnoreCase); });
                if(propList != null) {
                    string propName = Array.Find(propList.PropertyNames, (e) => { return e.Equals(propertyName, StringComparison.OrdinalIgnoreCase); });
                    if(propName != null) {
                        System.Reflection.PropertyInfo pInfo;
                        object target = targets[propList.ObjectArrayIndex];
                        pInfo = target.GetType().GetProperty(propName);
                        string result = Convert.ToString( pInfo.GetValue(target, null) );
                        ret = ret.Replace(match.Value, result);
                    }
                }
            }
            return ret;
        }

        public void ClearSupportedProperties() {
            this.SupportedProperties.Clear();
        }
        /// <summary>
        /// The index stored is the number of lists already added, so the order of calls must match
        /// the order of objects in the targets array given to GetData and Draw.
        /// </summary>
        public void AddSupportedProperties(string parentObjectName, Type targetType) {
            this.SupportedProperties.Add(new PropertyList(SupportedProperties.Count, parentObjectName, Utils.GetBrowsablePropertyNames(targetType)));
        }

        public void Draw(object[] targets, DrawingScope scope, Graphics g, PointF origin, bool drawRectangle = false) {
            // A field draws when the requested scope equals its own. A field scoped Both also
            // draws for Front or Back, but never for Hidden. A Front field asked to draw for Both
            // is skipped.
            if(scope != Scope && (Scope != DrawingScope.Both || scope == DrawingScope.Hidden))
                return;

            // Rectangle.Left and Top give the centre of the field as an offset from origin. A
            // 100-wide field at X 0 therefore spans origin.X - 50 to origin.X + 50.
            RectangleF r = new RectangleF(new PointF(origin.X + Rectangle.Left - Rectangle.Width / 2, origin.Y + Rectangle.Top - Rectangle.Height / 2), Rectangle.Size);

            if(!string.IsNullOrEmpty(Data)) {
                string data = GetData(targets);

                if(Type == FieldType.Text) {
                    // For 90 or 270 degree rotation the bitmap is laid out with width and height
                    // swapped, so after RotateFlip it fits the rectangle. A 4 by 100 field at 150
                    // DPI renders on a bitmap about 591 by 24 pixels, which becomes 24 by 591.
                    SizeF elementSize = Rectangle.Size;
                    if(Rotation == TextRotation.Rotate90 || Rotation == TextRotation.Rotate270)
                        elementSize = new SizeF(elementSize.Height, elementSize.Width);

                    using Bitmap dTemp = new System.Drawing.Bitmap(
                        Convert.ToInt32(elementSize.Width * g.DpiX / 25.4f),
                        Convert.ToInt32(elementSize.Height * g.DpiY / 25.4f),
                        g);

                    using Graphics gTemp = Graphics.FromImage(dTemp);
                    RectangleF bounds = gTemp.VisibleClipBounds;
                    using SolidBrush brush = new SolidBrush(FontColor);
                    using StringFormat format = GetStringFormat();
                    using Font font = Font;
                    gTemp.DrawString(data, font, brush, bounds, format);
                    if(drawRectangle)
                        using(Pen pen = new Pen(Color.Magenta, 1))
                            gTemp.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - .5f, bounds.Height - .5f);

                    dTemp.RotateFlip((RotateFlipType)Rotation);
                    g.DrawImage(dTemp, r.Location);
                }
                else {
                    // The filled data is used as an image file path. The image keeps its aspect
                    // ratio and is centred: a 200 by 100 image in a 17 by 17 rectangle is drawn 17
                    // by 8.5 and moved down 4.25. Any load or draw failure is swallowed, leaving
                    // the area blank.
                    if(!string.IsNullOrEmpty(data)) {
                        try {
                            using Image image = Image.FromFile(data);
                            float ratioRect = Rectangle.Width / Rectangle.Height;
                            float ratioImg = Convert.ToSingle(image.Width) / image.Height;
                            SizeF imgSize = Rectangle.Size;
                            if(ratioImg > ratioRect)
                                imgSize = new SizeF(imgSize.Width, imgSize.Width / ratioImg);
                            else
                                imgSize = new SizeF(imgSize.Height * ratioImg, imgSize.Height);
                            g.DrawImage(image, new RectangleF(new PointF(r.Left + (r.Width - imgSize.Width)/2, r.Top + (r.Height - imgSize.Height)/2), imgSize));
                        } catch {}
                    }
                }
            }
        }
        #endregion
    }
}
