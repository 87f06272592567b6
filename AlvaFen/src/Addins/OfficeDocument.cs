using System.Collections.Generic;

namespace AlvaFen.Addins
{
    public abstract partial class OfficeDocument
    {
        #region Properties

        /// <summary>
        /// Path of the cached temp copy: null or empty means none exists yet. Set by SaveCopyToTemp
        /// and cleared by DeleteTempFile.
        /// </summary>
        protected string _tempFile;

        public abstract string Name { get; }

        /// <summary>
        /// Complete path to the document.
        /// </summary>
        public abstract string FullName { get; }

        /// <summary>
        /// Default file extension for document type.
        /// </summary>
        public abstract string DefaultFileExtension { get; }

        /// <summary>
        /// List of supported file extensions (for importing).
        /// </summary>
        public abstract List<string> AlowedFileExtensions { get; }

        #endregion Properties
    }
}
