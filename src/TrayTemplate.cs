/*
 * Defines a printable tray sheet in millimetres: its outline, a grid of tag cells inside TagArea,
 * line styling, and the TextField lists drawn once per tray and once per tag. Spacing between
 * cells is derived from the free space in TagArea, and GetElementRect uses it to place each cell,
 * optionally mirrored. Pixel sizes come from DPI divided by 25.4 mm per inch.
 */
using System;
using System.Drawing;

namespace TagTool
{
    public enum DrawingScope { Hidden, Front, Back, Both };

    public class TrayTemplate : SettingsBase
    {
        public string Name { get; set; }
        public float DPI { get; set; }

        public RectangleF TrayOutline { get; set; }
        public RectangleF TagArea { get; set; }
        public SizeF TagSize { get; set; }
        public int ColCount { get; set; }
        public int RowCount { get; set; }

        public XmlColor OutlineColor { get; set; }
        public XmlColor LineColor { get; set; }
        public float OutlineWidth { get; set; }
        public float LineWidth { get; set; }
        public bool PrintLines { get; set; }

        public TextField[] TrayFields { get; set; }
        public TextField[] TagFields { get; set; }

        /// <summary>
        /// Free space is shared among the gaps between cells. With the defaults, (191 - 38 * 4) / 3
        /// = 13 between columns and (243 - 42.2 * 5) / 4 = 8 between rows. One column or row makes
        /// the divisor zero.
        /// </summary>
        public float ColSpacing { get { return (this.TagArea.Width - (this.TagSize.Width * this.ColCount)) / (this.ColCount - 1); } }
        public float RowSpacing { get { return (this.TagArea.Height - (this.TagSize.Height * this.RowCount)) / (this.RowCount - 1); } }

        public float PixelPerMM { get { return DPI / 25.4f; } }
        public int TagCount { get { return this.RowCount * this.ColCount; } }
        /// <summary>
        /// The default 210 mm at 150 DPI gives 210 * 150 / 25.4, which rounds to 1240 pixels; 297
        /// mm gives 1754.
        /// </summary>
        public int PixelWidth { get { return Convert.ToInt32(TrayOutline.Width * PixelPerMM); } }
        public int PixelHeight { get { return Convert.ToInt32(TrayOutline.Height * PixelPerMM); } }

        public TrayTemplate() : base()
        {
            Name = "Default";
            DPI = 150.0f;
            this.TrayOutline = new RectangleF(0, 0, 210, 297);
            this.TagArea = new RectangleF(9.5f, 28, 191, 243);
            this.TagSize = new SizeF(38.0f, 42.2f);
            this.ColCount = 4;
            this.RowCount = 5;
            this.OutlineColor = Color.Gray;
            this.OutlineWidth = 1.0f;
            this.LineColor = Color.Gray;
            this.LineWidth = 0.2f;
            // Field rectangles are offsets of each field's centre from the origin passed to Draw.
            // The 210 by 297 background at 0, 0 therefore covers the sheet when the origin is its
            // centre. The image fields join a folder property and a file name property into one
            // path.
            this.TrayFields =
                new TextField[8] {
                    new TextField(@"{{Project: Image Path}}\{{Project: Background Image}}", new RectangleF( 0,   0, 210, 297), TextField.FieldType.Image, DrawingScope.Front), //Background Image
                    new TextField(@"{{Project: Image Path}}\{{Project: Logo Image}}",       new RectangleF(87, -135,  17,  17), TextField.FieldType.Image, DrawingScope.Front), //Logo Image
                    //First Row
                    new TextField("Order# {{Project: Order ID}}", new RectangleF(-51,141, 100, 5), TextField.TextRotation.None,      new Font("Arial",  8, FontStyle.Regular  ), Color.Black, TextField.HAlign.Center, DrawingScope.Front),               //Order ID
                    new TextField("{{Project: Event Name}}",      new RectangleF( 51,141, 100, 5), TextField.TextRotation.None,      new Font("Arial",  8, FontStyle.Bold     ), Color.Black, TextField.HAlign.Center, DrawingScope.Front),               //Event Name
                    //First Column
                    new TextField("{{Tray: First Bib Number}}-{{Tray: Last Bib Number}}", new RectangleF(  0, 139, 100, 10), TextField.TextRotation.None,      new Font("Arial", 30, FontStyle.Bold     ), Color.Black, TextField.HAlign.Center, DrawingScope.Front),        //Bib Number Range
                    new TextField("{{Tray: First Bib Number}}-{{Tray: Last Bib Number}}", new RectangleF(  0,-139, 100, 10), TextField.TextRotation.Rotate180, new Font("Arial", 30, FontStyle.Bold     ), Color.Black, TextField.HAlign.Center, DrawingScope.Front),        //Bib Number Range
                    //Second Column
                    new TextField("{{Tray: First Bib Number}}-{{Tray: Last Bib Number}}", new RectangleF(-98,  24,   4, 100), TextField.TextRotation.Rotate90,  new Font("Arial", 12, FontStyle.Bold     ), Color.Black, TextField.HAlign.Center, DrawingScope.Front),      //Bib Number Range
                    new TextField("{{Tray: First Bib Number}}-{{Tray: Last Bib Number}}", new RectangleF( 98,  24,   4, 100), TextField.TextRotation.Rotate270, new Font("Arial", 12, FontStyle.Bold     ), Color.Black, TextField.HAlign.Center, DrawingScope.Front),      //Bib Number Range
                };
            // Offsets are measured from the centre of each tag cell: ID above, bib number in the
            // middle, participant below.
            this.TagFields =
                new TextField[3] {
                    new TextField("{{Tag: ID}}",          new RectangleF( 0, -6.6f, 34, 10), TextField.TextRotation.None, new Font("Arial",  9                 ), Color.Gray , TextField.HAlign.Center, DrawingScope.Front), //Tag ID          
                    new TextField("{{Tag: BibNumber}}",   new RectangleF( 0,  1.5f, 34, 10), TextField.TextRotation.None, new Font("Arial", 23, FontStyle.Bold), Color.Black, TextField.HAlign.Center, DrawingScope.Front), //BibNumber
                    new TextField("{{Tag: Participant}}", new RectangleF( 0,  7.3f, 34, 10), TextField.TextRotation.None, new Font("Arial",  9, FontStyle.Bold), Color.Gray , TextField.HAlign.Center, DrawingScope.Front) //Participant     
                };
        }

		/// <summary>
		/// Flipping mirrors the index, so with four columns col 0 becomes 3. With the defaults, row
		/// 1 col 2 starts at 9.5 + (38 + 13) * 2 = 111.5 and 28 + (42.2 + 8) * 1 = 78.2.
		/// </summary>
		public RectangleF GetElementRect(int row, int col, bool hFlip = false, bool vFlip = false)
		{
			if(hFlip) {
				col = ColCount - col - 1;
			}
			if(vFlip) {
				row = RowCount - row - 1;
			}
			return new RectangleF(
								TagArea.Left + (TagSize.Width + ColSpacing) * col, 
								TagArea.Top + (TagSize.Height + RowSpacing) * row, 
								TagSize.Width, 
								TagSize.Height);
		}
    }
}
