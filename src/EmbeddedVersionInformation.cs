namespace TagTool
{
    /// <summary>
    /// Version information for the log; this build has no source control hash.
    /// </summary>
    public static class EmbeddedVersionInformation
    {
        public const string Hash = "local";
        public const string Package = "TagTool";
    }
}
