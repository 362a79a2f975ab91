namespace GalvoNex.OnlineInstaller
{
    /// <summary>
    /// Chooses how a search text is matched.
    /// </summary>
    public enum FindType
    {
        /// <summary>
        /// Literal lookup
        /// </summary>
        Plain,
        /// <summary>
        /// Use Wildcards (* and ?)
        /// </summary>
        Pattern,
        /// <summary>
        /// Use Regular Expressions (Regex)
        /// </summary>
        Regex
    }
}
