/*
 * Describes one printable element, which is text, an image file or a Data Matrix code, together
 * with its box, alignment, rotation, font and visibility, and renders it onto a Graphics surface.
 * Draw is the entry point. It places the box around X/Y relative to an origin and fetches the
 * content through GetData from the Data template and a source object. Text is then drawn into an
 * off-screen bitmap that is rotated afterwards, while images are loaded or generated and scaled
 * down to fit. SupportedProperties holds PropertyList entries built by AddSupportedProperties and
 * is left out of XML serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using System.IO;

using IEC16022Sharp;

namespace TagTool
{
	public class Field : SettingsBase
	{
		/// <summary>
		/// Kept in Left, Center, Right order so GetStringFormat can cast each value straight to
		/// StringAlignment Near, Center, Far.
		/// </summary>
		public enum HAlign
		{
			Left, Center, Right
		};

		/// <summary>
		/// Same ordering rule as HAlign, for the vertical line alignment cast in GetStringFormat.
		/// </summary>
		public enum VAlign
		{
			Top, Middle, Bottom
		};

		public enum FieldType
		{
			Text, Image, DataMatrix
		};

		/// <summary>
		/// Values 0 to 3 match the rotate-without-flip members of RotateFlipType, which Draw relies
		/// on when it casts Rotation.
		/// </summary>
		public enum TextRotation
		{
			None, Rotate90, Rotate180, Rotate270
		};

		#region Properties

		#region General

		[DisplayName( "Name" )]
		[Category( "  General" )]
		[Description( "" )]
		public string Name {
			get;
			set;
		}

		[DisplayName( "Type" )]
		[Category( "  General" )]
		[Description( "" )]
		public FieldType Type {
			get;
			set;
		}
		#endregion

		#region Content

		[DisplayName( "Data" )]
		[Category( " Contents" )]
		[Description( "" )]
		public string Data {
			get;
			set;
		}
		#endregion

		#region Positioning

		/// <summary>
		/// Centre of the field, not its left edge: Draw subtracts half the Width when it builds the
		/// box.
		/// </summary>
		[DisplayName( "  X" )]
		[Category( " Positioning" )]
		[Description( "" )]
		public float X {
			get;
			set;
		}

		/// <summary>
		/// Vertical centre of the field; Draw subtracts half the Height.
		/// </summary>
		[DisplayName( "  Y" )]
		[Category( " Positioning" )]
		[Description( "" )]
		public float Y {
			get;
			set;
		}

		/// <summary>
		/// The text path treats this as millimetres and converts it to pixels as value × DPI /
		/// 25.4.
		/// </summary>
		[DisplayName( " Width" )]
		[Category( " Positioning" )]
		[Description( "" )]
		public float Width {
			get;
			set;
		}

		[DisplayName( " Height" )]
		[Category( " Positioning" )]
		[Description( "" )]
		public float Height {
			get;
			set;
		}
		#endregion

		#region Alignment
		
		[DisplayName( " Horizontal" )]
		[Category( "Alignment" )]
		[Description( "" )]
		public HAlign TextAlign {
			get;
			set;
		}

		[DisplayName( " Vertical" )]
		[Category( "Alignment" )]
		[Description( "" )]
		public VAlign LineAlign {
			get;
			set;
		}
		
		[DisplayName( "Rotation" )]
		[Category( "Alignment" )]
		[Description( "" )]
		public TextRotation Rotation {
			get;
			set;
		}
		#endregion

		#region Appearance
		
		[DisplayName( "Font" )]
		[Category( "Appearance" )]
		[Description( "" )]
		public SerializableFont Font {
			get;
			set;
		}
		
		[DisplayName( "Font Color" )]
		[Category( "Appearance" )]
		[Description( "" )]
		public XmlColor FontColor {
			get;
			set;
		}
		
		[DisplayName( "Visible" )]
		[Category( "Appearance" )]
		[Description( "" )]
		public bool Visible {
			get;
			set;
		}
		#endregion

		#region OTHER

		/// <summary>
		/// Not serialized and not shown in property grids; filled by AddSupportedProperties.
		/// </summary>
		[XmlIgnore]
		[Browsable( false )]
		public List<PropertyList> SupportedProperties {
			get;
			set;
		}
		#endregion

		#endregion

		#region Constructors

		public Field()
		{
			Type = FieldType.Text;
			Rotation = TextRotation.None;
			TextAlign = HAlign.Center;
			LineAlign = VAlign.Middle;
			Font = new Font("Arial", 10);
			FontColor = Color.Black;
			Visible = true;
			SupportedProperties = new List<PropertyList>();
		}
		
		/// <summary>
		/// X and Y are copied from the rectangle as given, so callers pass the centre point rather
		/// than the top-left corner.
		/// </summary>
		public Field(string name, string data, RectangleF rectangle, FieldType type = FieldType.Text) : this()
		{
			Name = name;
			Data = data;

			X = rectangle.X;
			Y = rectangle.Y;
			Width = rectangle.Width;
			Height = rectangle.Height;

			Type = type;
		}

		/// <summary>
		/// Always yields a Text field whatever the defaults are, then applies the text styling on
		/// top.
		/// </summary>
		public Field(string name, string data, RectangleF rectangle, TextRotation rotation, Font font, Color fontColor, HAlign textAlign = HAlign.Center) : this(name, data, rectangle, FieldType.Text)
		{
			Rotation = rotation;
			Font = font;
			FontColor = fontColor;
			TextAlign = textAlign;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns null for a field built with the parameterless constructor, because Name is never
		/// set there.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
		#endregion

		public StringFormat GetStringFormat()
		{
			return new StringFormat { Alignment = (StringAlignment)TextAlign, LineAlignment = (StringAlignment)LineAlign };
		}
		
		/// <summary>
		/// Expands the Data template through DataFormat against the given item.
		/// </summary>
		public virtual string GetData(SettingsBase dataItem)
		{
			DataFormat df = new DataFormat(Data);
			return df.Process(dataItem, false);
		}

		#region Supported Properties

		public void ClearSupportedProperties()
		{
			SupportedProperties.Clear();
		}

		/// <summary>
		/// The new entry's index is the count before adding, so entries are numbered 0, 1, 2 in
		/// insertion order, and numbering restarts at 0 after ClearSupportedProperties.
		/// </summary>
		public void AddSupportedProperties(string parentObjectName, Type targetType)
		{
			SupportedProperties.Add(new PropertyList(SupportedProperties.Count, parentObjectName, Utils.GetBrowsablePropertyNames(targetType)));
		}
		#endregion

		#region Drawing

		public void Draw(SettingsBase sourceObject, Graphics g, PointF origin, bool drawRectangle = false)
		{
			// Hidden fields draw nothing, not even the outline.
			if (!Visible) return;

			try {
				// Example: origin (10,10), X=30, Y=20, Width=40, Height=10 gives left 10+30−20=20
				// and top 10+20−5=25.
				RectangleF rect = new RectangleF(origin.X + X - Width / 2, origin.Y + Y - Height / 2, Width, Height);
				// The outline and name are drawn before the sourceObject check, so they appear
				// even when sourceObject is null.
				if (drawRectangle)
				{
					using Pen pen = new Pen(Color.Magenta, 0.1f);
					using Font font = new Font("Arial", 7);
					g.DrawRectangle(pen, rect.Left, rect.Top, rect.Width - 0.1f, rect.Height - 0.1f);
					g.DrawString(Name, font, Brushes.Gray, rect);
				}
				if (sourceObject == null) return;
				if (String.IsNullOrEmpty(Data) == false)
				{
					string d = GetData(sourceObject);
					// Content that expands to empty draws nothing.
					if (String.IsNullOrEmpty(d)) return;
					
					if(Type == FieldType.Text)
					{
						/*  WORKAROUND-DRAWSTRING-ROTATION-AND-INVISIBLE-TEXT_BUG
							Source:
							http://social.msdn.microsoft.com/Forums/vstudio/en-US/0541f70b-6386-40ce-bbd3-ce21b0aa95ff/
							-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/
							http://stackoverflow.com/questions/8752405/why-is-graphics-not-rotating-when-it-initially-has-no-brush
							-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/-/
							*/
						
						SizeF sz = (Rotation == TextRotation.Rotate90 || Rotation == TextRotation.Rotate270) ? new SizeF(Height, Width) : new SizeF(Width, Height);
						// For 90 or 270 degrees the box is swapped first, so text is laid out in
						// the unrotated shape and turned into place later. Example: 40 mm at 300
						// dpi gives 40 × 300 / 25.4 ≈ 472 pixels.
						Size szBmp = new Size(Convert.ToInt32(sz.Width * g.DpiX / 25.4f), Convert.ToInt32(sz.Height * g.DpiY / 25.4f));
						using Bitmap bmp = new Bitmap(szBmp.Width, szBmp.Height, g);
						
						// The text goes into a bitmap that takes g's resolution, not straight onto
						// g. The bitmap is then rotated and stretched into rect.
						Graphics gg = Graphics.FromImage(bmp);
						RectangleF clip = gg.VisibleClipBounds;
						using SolidBrush brush = new SolidBrush(FontColor);
						using StringFormat format = GetStringFormat();
						using Font font = Font;
						gg.DrawString(d, font, brush, clip, format);
						gg.Dispose();

						bmp.RotateFlip((RotateFlipType)Rotation);
						g.DrawImage(bmp, rect);
					}
					else
					{
						Image img = null;
						if(Type == FieldType.Image)
						{
							// A missing file leaves img null and nothing is drawn, so Data must
							// expand to a file path here.
							if(File.Exists(d)) img = Image.FromFile(d);
						}
						else if (Type == FieldType.DataMatrix)
						{
							// The content is encoded in ASCII mode and the resulting symbol is
							// taken as an image.
							img = new DataMatrix(d, EncodingType.Ascii).Image;
						}
						if(img == null) return;
						
						// The ratio comparison picks the limiting side. Example: a 40×20 field
						// (ratio 2) and a 100×100 image (ratio 1) take the height branch, giving
						// 20/100 = 0.2 and a 20×20 result.
						float ratioRect = Width / Height;
						float ratioImg = Convert.ToSingle(img.Width) / img.Height;
						float scaleFactor = 1;
						if(ratioImg > ratioRect)
						{
							scaleFactor = Width / Convert.ToSingle(img.Width);
						}
						else
						{
							scaleFactor = Height / Convert.ToSingle(img.Height);
						}
						if(scaleFactor > 1) scaleFactor = 1; //We don't need to upsize images because we don't know the resolution and hence, don't know if they should appear large on paper
						// This is the box the image is drawn into, centred in the field. It keeps the
						// image's aspect ratio and is never larger than the field.
						SizeF sizeScaled = new SizeF(img.Width * scaleFactor, img.Height * scaleFactor);
						// Centring offsets: in the 40×20 example the image sits (40−20)/2 = 10
						// units in from the left and 0 from the top. The using block disposes the
						// image after drawing.
						using (img)
							g.DrawImage(img, new RectangleF(new PointF(rect.Left + (rect.Width - sizeScaled.Width) / 2, rect.Top + (rect.Height - sizeScaled.Height) / 2), sizeScaled));
					}
				}
			}
			catch(Exception e)
			{
				// Any failure while drawing is logged as a warning and does not propagate to the
				// caller.
				Dbg.Log(Dbg.Level.Warning, this, "Error drawing field", e);
			}
		}

		#endregion
	}
}
