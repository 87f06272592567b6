// Stands in for the Visio application: in-memory documents backed by files.
using Microsoft.Office.Interop.Visio;

namespace Microsoft.Office.StandIn
{
	/// <summary>Visio: Open makes the document active.</summary>
	public class VisioApplication : Microsoft.Office.Interop.Visio.Application
	{
		private OpenVisioDocument active;

		/// <summary>Null when no document is open.</summary>
		public Document ActiveDocument
		{
			get { return active; }
		}

		public OpenVisioDocument Open(string path)
		{
			active = new OpenVisioDocument(path);
			return active;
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
