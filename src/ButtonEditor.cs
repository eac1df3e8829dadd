using System;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Cell editor showing a value as text with a "..." button beside it. When editable, the typed
    /// text becomes the value.
    /// </summary>
    public class ButtonEditor : UserControl
    {
        private TextBox m_TextBox;
        private Button m_Button;
        private bool m_Editable;
        private object m_Value;

        public event EventHandler ButtonClicked;

        public object Value
        {
            // Editable, the value is the typed text, so any value type comes back as a string
            // after editing. Read-only, the stored object is returned unchanged.
            get { return m_Editable ? m_TextBox.Text : m_Value; }
            set
            {
                m_Value = value;
                m_TextBox.Text = Convert.ToString(value);
            }
        }

        public ButtonEditor(bool editable)
        {
            m_Editable = editable;

            m_TextBox = new TextBox();
            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.ReadOnly = !editable;

            m_Button = new Button();
            m_Button.Dock = DockStyle.Right;
            m_Button.Width = 24;
            m_Button.Text = "...";
            m_Button.Click += (s, e) => { if (ButtonClicked != null) ButtonClicked.Invoke(this, EventArgs.Empty); };

            // The fill box is added before the right-docked button so the button claims its strip
            // first and the box fills the rest.
            Controls.Add(m_TextBox);
            Controls.Add(m_Button);
            Height = m_TextBox.Height;
        }
    }
}
