using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Marks a setting that the property grid shows only in the extended view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ScopeAttribute : Attribute
    {
        public Property.Scopes Scope { get; private set; }

        public ScopeAttribute(Property.Scopes scope)
        {
            Scope = scope;
        }
    }

    /// <summary>
    /// Limits of the numeric editor in the property grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RangeAttribute : Attribute
    {
        public float Min { get; set; }
        public float Max { get; set; }
    }

    /// <summary>
    /// Picks the property grid's editor: a list of choices for printers and templates, a text box
    /// with a button for file and folder names. Format is the file dialog's filter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EditorAttribute : Attribute
    {
        public PropertyEditorType Type { get; set; }
        public string Format { get; set; }

        public System.Type ControlType
        {
            get
            {
                switch (Type)
                {
                    case PropertyEditorType.PrinterName:
                    case PropertyEditorType.TemplateName:
                        return typeof(ComboBox);
                    case PropertyEditorType.FileName:
                    case PropertyEditorType.FolderName:
                        return typeof(ButtonEditor);
                    default:
                        return null;
                }
            }
        }

        public IList Values
        {
            get
            {
                List<string> values = new List<string>();
                if (Type == PropertyEditorType.PrinterName)
                {
                    foreach (string printer in PrinterSettings.InstalledPrinters)
                        values.Add(printer);
                }
                else if (Type == PropertyEditorType.TemplateName)
                {
                    foreach (Template template in Program.Manager.TrayTemplates)
                        values.Add(template.Name);
                }
                return values;
            }
        }
    }
}
