namespace TagTool
{
    ///<summary>
    /// Specifies whether a field is a Transponder Field or a Tray Field
    ///</summary>
    public enum FieldScope
    {
        /// <summary>
        /// Tray is 0, so it is the default value of FieldScope.
        /// </summary>
        Tray,       // Field is a Tray Field
        Transponder // Field is a Transponder Field
    }
}
