using System.Runtime.InteropServices;
using AlvaFen.Addins;
using AlvaFen.Core;

namespace VisioPlugin.Visio
{
	/// <summary>
	/// The Ribbon class.
	/// </summary>
	[ComVisible(true)]
	public class Ribbon : CommonAddinRibbon
	{
		public Ribbon(int version) : base(version){ 
		}

		/// <summary>
		/// Wraps the active drawing, or gives null when none is open.
		/// </summary>
		public override OfficeDocument GetOfficeDocument()
		{
			var document = Globals.application.ActiveDocument;
			if (document == null)
				return null;
			return new VisioDocument(document);
		}

		/// <summary>
		/// Opens the document manager for the given document on an STA thread, as its window
		/// requires.
		/// </summary>
		public override void ShowDocManager(OfficeDocument doc)
		{
			DocumentManager.MainWindow.ShowInSTAThread(doc);
		}

	}
}
