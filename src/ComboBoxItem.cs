namespace TagTool
{
    /// <summary>
    /// A value and the text shown for it in a combo box.
    /// </summary>
    public class ComboBoxItem
    {
        public object Key { get; set; }
        public string Description { get; set; }

        public ComboBoxItem(object key, string description)
        {
            Key = key;
            Description = description;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
