/*
 * Describes a printable tray sheet: page size and resolution, a grid of tag cells inside a tag
 * area, outline and grid-line styling, and two lists of fields, one drawn once per tray and one
 * drawn once per cell. LoadDefaults fills every value. AddDefaultFields then replaces both field
 * lists with a standard set. GetElementRect turns a row and column into a cell rectangle, using
 * the spacing derived from the area, the cell size and the counts.
 */
using System.Collections.Generic;
using System.Drawing;

using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TagTool
{
    /// <summary>
    /// Encapsulates a tray layout template
    /// </summary>
    public class Template : SettingsBase
    {

        //**************************
        // Properties
        //**************************
        public String Name { get; set; }
        /// <summary>
        /// Resolution used when rendering the tray to a bitmap; the sizes and rectangles here are
        /// in millimetres, matching the page unit Tray.Draw sets.
        /// </summary>
        public float DPI { get; set; }
        public SizeF TraySize { get; set; }
        public RectangleF TagArea { get; set; }
        public SizeF TagSize { get; set; }
        public int ColCount { get; set; }
        public int RowCount { get; set; }

        public XmlColor OutlineColor { get; set; }
        public XmlColor LineColor { get; set; }
        
        public float OutlineWidth { get; set; }
        public float LineWidth { get; set; }

        public bool PrintLines { get; set; }

        public List<Field> TrayFields { get; set; }  
        public List<Field> TransponderFields { get; set; }
                    
        /// <summary>
        /// Gap between adjacent columns: the width left after the cells, shared among ColCount - 1
        /// gaps. With the defaults, (191 - 38 * 4) / 3 = 13.
        /// </summary>
        public float ColSpacing { get { return (TagArea.Width - TagSize.Width * ColCount) / (ColCount - 1); } }
        /// <summary>
        /// Same rule for rows; the defaults give (243 - 42.2 * 5) / 4 = 8.
        /// </summary>
        public float RowSpacing { get { return (TagArea.Height - TagSize.Height * RowCount) / (RowCount - 1); } }
        public int TagCount { get { return RowCount * ColCount; } }
 
        //**************************
        // Constructors
        //**************************
        public Template() : base()
        {
        }
        public Template(string name) : this()
        {
            Name = name;
        }

        //**************************
        // Methods
        //**************************
        public override void LoadDefaults()
        {
            Name = "Default";
            DPI = 150.0f;
            TraySize = new SizeF(210.0f, 297.0f);
            TagArea = new RectangleF(9.5f, 28.0f, 191.0f, 243.0f);
            TagSize = new SizeF(38.0f, 42.2f);
            ColCount = 4;
            RowCount = 5;
            OutlineColor = Color.Gray;
            OutlineWidth = 1.0f;
            LineColor = Color.Gray;
            LineWidth = 0.2f;
            TrayFields = new List<Field>();
            TransponderFields = new List<Field>();
        }

        /// <summary>
        /// Rebuilds both field lists after clearing whatever they held, so it expects them to be
        /// non-null lists, as LoadDefaults creates them. Tray.Draw passes tray fields the tray and
        /// its centre point, and passes transponder fields a cell's tag and the cell centre.
        /// </summary>
        public void AddDefaultFields()
        {
            //
            // Add default fields:
            //
            TrayFields.Clear();
            TrayFields.AddRange(new Field[] { 
            new Field("Tray Background", "{{Project.Settings.BackgroundImage}}", new RectangleF(0, 0, 210, 297), Field.FieldType.Image),
            new Field("Tray Logo", "{{Project.Settings.LogoImage}}", new RectangleF(87, -135, 17, 17), Field.FieldType.Image),
            new Field("Tray Order ID", "Order# {{Project.Data.OrderID}}", new RectangleF(-51, 139, 100, 5), Field.TextRotation.None, new Font("Arial", 8), Color.Black, Field.HAlign.Center),
            new Field("Tray Project Name", "{{Project.Data.ProjectName}}", new RectangleF( 51, 139, 100, 5), Field.TextRotation.None, new Font("Arial", 8, FontStyle.Bold), Color.Black, Field.HAlign.Center),
            new Field("Tray Name Top", "{{Name}}", new RectangleF(0, -139, 100, 10), Field.TextRotation.None, new Font("Arial", 20, FontStyle.Bold), Color.Black, Field.HAlign.Center),
            new Field("Tray Name Bottom", "{{Name}}", new RectangleF(0, 139, 100, 10), Field.TextRotation.None, new Font("Arial", 20, FontStyle.Bold), Color.Black, Field.HAlign.Center),
            new Field("Tray Data Matrix", "{{TrayCode}}", new RectangleF(-51, -132, 16, 16), Field.FieldType.DataMatrix),
            });

            TransponderFields.Clear();
            TransponderFields.AddRange(new Field[] { 
            new Field("Transponder Logo", "{{ParentTray.Project.Settings.LogoImage}}", new RectangleF(0, 0, 20, 20), Field.FieldType.Image),
            new Field("Transponder ID", "{{TransponderID}}", new RectangleF(0, -6.6f, 34, 10), Field.TextRotation.None, new Font("Arial", 9), Color.Gray, Field.HAlign.Center),
            new Field("Transponder Bib", "{{Participant.Bib}}", new RectangleF(0, 1.5f, 34, 10), Field.TextRotation.None, new Font("Arial", 23, FontStyle.Bold), Color.Black, Field.HAlign.Center),
            new Field("Transponder Field 1", "{{Participant.Field1}}", new RectangleF(0, 7.3f, 34, 10), Field.TextRotation.None, new Font("Arial", 9, FontStyle.Bold), Color.Gray, Field.HAlign.Center),
            });
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Maps a grid position to its cell rectangle; each flip mirrors the column or row first,
        /// so with 4 columns hFlip turns col 0 into 3. With the defaults, row 1, col 2 gives left
        /// 9.5 + (38 + 13) * 2 = 111.5 and top 28 + (42.2 + 8) * 1 = 78.2, with size 38 by 42.2.
        /// </summary>
        public RectangleF GetElementRect(int row, int col, bool hFlip = false, bool vFlip = false)
        {
            if(hFlip)
            {
                col = ColCount - col - 1;
            }
            if(vFlip)
            {
                row = RowCount - row - 1;
            }
            return new RectangleF(TagArea.Left + (TagSize.Width + ColSpacing) * col, TagArea.Top + (TagSize.Height + RowSpacing) * row, TagSize.Width, TagSize.Height);
        }

    }
}
