namespace AlvaFen.Addins
{
    /// <summary>
    /// Carries a document either as bytes or as a path; the other field stays null depending on the
    /// constructor used.
    /// </summary>
    public class DocumentPackage
    {
        /// <summary>
        ///  Creates object that contains the document in form of bytes otherwise as Path.
        /// </summary>
        /// <param name="Name">File name</param>
        /// <param name="Data">File content as array of bytes</param>
        public DocumentPackage(string Name, byte[] Data)
        {
            this.Name = Name;
            this.Data = Data;
        }
        /// <summary>
        /// Creates object that contains the document in form of bytes otherwise as Path.
        /// </summary>
        /// <param name="Name">File name</param>
        /// <param name="FullPath">Path to the file</param>
        public DocumentPackage(string Name, string FullPath)
        {
            this.Name = Name;
            this.FullPath = FullPath;
        }

        #region Properties
        public string FullPath { get; private set; }
        public string Name { get; private set; }
        public byte[] Data { get; private set; }
        #endregion Properties
    }
}
