namespace GalvoNex.OnlineInstaller
{
    /// <summary>
    /// Given a path this is information about the path
    /// </summary>
    public enum FileSystemItemType
    {
        /// <summary>
        /// Undefined (Didn't asked or undefined type).
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The path is an existing directory.
        /// </summary>
        Directory = 1,
        /// <summary>
        /// The path is an existing file.
        /// </summary>
        File = 2
    }
}
