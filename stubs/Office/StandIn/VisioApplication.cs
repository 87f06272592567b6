// Stands in for the Visio application: in-memory documents backed by files.
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Visio;

namespace Microsoft.Office.StandIn
{
	/// <summary>Visio: Open makes the document active; Close activates the last remaining one.</summary>
	public class VisioApplication : Microsoft.Office.Interop.Visio.Application
	{
		private readonly List<OpenVisioDocument> documents = new List<OpenVisioDocument>();
		private OpenVisioDocument active;

		/// <summary>Null when no document is open.</summary>
		public Document ActiveDocument
		{
			get { return active; }
		}

		public IList<OpenVisioDocument> OpenDocuments
		{
			get { return documents.AsReadOnly(); }
		}

		public OpenVisioDocument Open(string path)
		{
			var document = new OpenVisioDocument(path);
			documents.Add(document);
			active = document;
			return document;
		}

		public void Activate(OpenVisioDocument document)
		{
			if (!documents.Contains(document))
				throw new InvalidOperationException("The document is not open.");
			active = document;
		}

		public void Close(OpenVisioDocument document)
		{
			if (!documents.Remove(document))
				throw new InvalidOperationException("The document is not open.");
			if (active == document)
				active = documents.Count > 0 ? documents[documents.Count - 1] : null;
		}
	}

	/// <summary>A Visio document; SaveAs writes its bytes to the path and binds it to that file.</summary>
	public class OpenVisioDocument : FileBackedDocument, Document
	{
		internal OpenVisioDocument(string path)
			: base(path)
		{
		}

		public short SaveAs(string FileName)
		{
			SaveTo(FileName);
			return 0;
		}
	}
}
