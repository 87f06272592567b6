/*
 * Adds saving behaviour to OfficeDocument, where a derived document type overrides SaveCopyAs to
 * write itself to a given path and the base class builds temporary copies and byte packages on top
 * of that. TempFile lazily writes one copy to a system temp file and caches its path in _tempFile,
 * which DeleteTempFile and the finalizer later remove. GetDocumentBytes instead writes a separate
 * throwaway temp file, reads it into memory and deletes it straight away. The extension helpers
 * compare DefaultFileExtension with AlowedFileExtensions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using AlvaFen.Properties;

namespace AlvaFen.Addins
{
    public partial class OfficeDocument
    {
        #region Properties

        /// <summary>
        /// Determine if document was opened as an template with will be saved as new file.
        /// </summary>
        public bool IsTemplateFile { get; set; }

        /// <summary>
        /// Check if the opened document is supported by Torlevia.
        /// </summary>
        protected virtual bool CheckIfSupportedFormat()
        {
            // The base implementation accepts every format; when an override returns false,
            // SaveCopyAs throws UnsupportedFileTypeExeption.
            return true;
        }

        /// <summary>
        /// Returns file path with the document saved on hard drive.
        /// </summary>
        public string TempFile
        {
            // Reading this property can write to disk on first access; later reads return the
            // cached path until DeleteTempFile clears it, and an empty string means the save
            // failed.
            get { return SaveCopyToTemp(); }
        }

        #endregion Properties

        #region Virtual Functions

        /// <summary>
        /// The base version only performs the format check and writes nothing; the actual save
        /// comes from overrides.
        /// </summary>
        protected virtual void SaveCopyAs(string Filename)
        {
            if (!CheckIfSupportedFormat())
                throw new UnsupportedFileTypeExeption();
        }

        #endregion Virtual Functions

        #region Functions

        protected virtual string SaveCopyToTemp()
        {
            // A new copy is made only while _tempFile is null or empty: on first use, after a
            // failed save, or after DeleteTempFile.
            if (string.IsNullOrEmpty(_tempFile))
            {
                // GetTempFileName creates an empty file and returns its path, so SaveCopyAs writes
                // over an existing file.
                _tempFile = System.IO.Path.GetTempFileName();

                // Unsupported-format and protected-view failures propagate to the caller; any
                // other failure is logged and swallowed.
                try
                {
                    SaveCopyAs(_tempFile);
                }
                catch (UnsupportedFileTypeExeption e)
                {
                    throw e;
                }
                catch (ProtectedViewException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    LocalContent.GetLogger().LogIt(
                        string.Format("Error saving file {0} to temp.", _tempFile ?? "Null"),
                        e,
                        NLog.LogLevel.Error);

                    // Clearing the field makes the property return an empty string and lets the
                    // next read try the save again.
                    _tempFile = string.Empty;
                }

            }

            return _tempFile;
        }

        /// <summary>
        /// The finalizer removes the cached temp copy if DeleteTempFile was not called earlier.
        /// </summary>
        ~OfficeDocument()
        {
            DeleteTempFile();
        }

        /// <summary>
        /// Returns flag determining if the temporary file was deleted.
        /// </summary>
        public virtual bool DeleteTempFile()
        {
            // Having nothing cached counts as success, so repeated calls return true.
            if (string.IsNullOrEmpty(_tempFile))
                return true;

            try
            {
                System.IO.File.Delete(_tempFile);
            }
            catch (Exception e)
            {
                LocalContent.GetLogger().LogIt(
                    string.Format("Temporary file {0} cannot be deleted", _tempFile ?? "Null"),
                    e,
                    NLog.LogLevel.Error);

                return false;
            }
            finally
            {
                // The path is cleared even when deletion fails, so the file is no longer tracked
                // and a later call returns true.
                _tempFile = null;
            }

            return true;
        }

        public static Bitmap GetSaveButtonIcon()
        {
            return Resources.torlevia.ToBitmap() as Bitmap;
        }

        public virtual DocumentPackage GetDocumentBytes()
        {
            // Each call uses its own fresh temp file, independent of the cached _tempFile.
            string fileName = System.IO.Path.GetTempFileName();
            byte[] file = null;
            SaveCopyAs(fileName);
            try
            {
                // The finally deletes the temp file after reading, whether or not the read
                // succeeds.
                file = GetFileBytes(fileName);
            }
            finally
            {
                System.IO.File.Delete(fileName);
            }

            // The package name is the file name taken from FullName when that path exists on disk,
            // e.g. "C:\docs\report.docx" gives "report.docx"; a document without a file on disk
            // falls back to Name.
            string displayedFile = System.IO.File.Exists(FullName)
                    ? System.IO.Path.GetFileName(FullName)
                    : this.Name;

            DocumentPackage result = new DocumentPackage(displayedFile, file);
            return result;
        }

        protected byte[] GetFileBytes(string filename)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                stream.Position = 0;
                string message;
                // 1073741824 bytes is 1 GiB; larger files are logged as a warning and rejected
                // with a plain Exception.
                if (stream.Length > 1073741824L)
                {
                    message = "The File is too big to be processed.";
                    LocalContent.GetLogger().LogIt(message, NLog.LogLevel.Warn);
                    throw new Exception(message);
                }

                byte[] result = new byte[stream.Length];
                // Read may return fewer bytes than requested, so the loop continues from the
                // stream's current position until the buffer is full or Read returns zero.
                while (stream.Position != stream.Length)
                {
                    int numBytesRead = stream.Read(result, (int)stream.Position, (int)stream.Length);
                    if (numBytesRead <= 0)
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns flag determining if the document can be saved to native format.
        /// </summary>
        protected virtual bool IsInSupportedType(string extension)
        {
            // Matching uses List.Contains, so it is exact and case-sensitive; a null or empty
            // extension is never supported.
            return !string.IsNullOrEmpty(extension) && AlowedFileExtensions.Contains(extension);
        }

        public virtual string GetFileExtension(bool checkForSupported)
        {
            // Unchecked, the default extension is returned as it is; checked, it is returned only
            // when AlowedFileExtensions lists it, otherwise an empty string.
            if (!checkForSupported)
                return DefaultFileExtension;

            System.Collections.Generic.List<string> extensions = AlowedFileExtensions;
            if (extensions.Contains(DefaultFileExtension))
                return extensions.Find(x => x == DefaultFileExtension);

            return string.Empty;
        }
        #endregion Functions
    }
}
