using System;

namespace AlvaFen.Entities
{
    /// <summary>
    /// A file (a mail as text or an attachment) to be stored as a document of an opportunity
    /// stage.
    /// </summary>
    public class Document
    {
        public string FileName { get; set; }

        /// <summary>
        /// The file's bytes, already carrying the AMF3 byte-array prefix the pipeline stores.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Size of the file without the prefix.
        /// </summary>
        public int Size { get; set; }

        public string OPID { get; set; }

        public string StageID { get; set; }

        /// <summary>
        /// Position of the document within its stage.
        /// </summary>
        public int PositionOffset { get; set; }

        /// <summary>
        /// 1 when the document is a template, else 0.
        /// </summary>
        public int IsTemplate { get; set; }
    }
}
