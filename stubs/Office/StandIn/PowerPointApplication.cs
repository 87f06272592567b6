// Stands in for the PowerPoint application: in-memory presentations backed by files, each with its window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace Microsoft.Office.StandIn
{
	/// <summary>PowerPoint: Open makes the presentation active and raises WindowActivate for its window.</summary>
	public class PowerPointApplication : Microsoft.Office.Interop.PowerPoint.Application
	{
		private readonly List<OpenPresentation> presentations = new List<OpenPresentation>();
		private readonly PresentationList presentationList;
		private OpenPresentation active;

		public PowerPointApplication()
		{
			presentationList = new PresentationList(presentations);
		}

		public event EApplication_WindowActivateEventHandler WindowActivate;

		public Presentations Presentations
		{
			get { return presentationList; }
		}

		/// <summary>Throws a COMException when no presentation is open, as PowerPoint does.</summary>
		public Presentation ActivePresentation
		{
			get
			{
				if (active == null)
					throw new COMException("Application.ActivePresentation : Invalid request. There is no active presentation.", HResults.E_FAIL);
				return active;
			}
		}

		/// <summary>The active presentation's window, or null when none is open.</summary>
		public PresentationWindow ActiveWindow
		{
			get { return active == null ? null : active.Window; }
		}

		public OpenPresentation Open(string path)
		{
			var presentation = new OpenPresentation(path);
			presentations.Add(presentation);
			active = presentation;
			var handler = WindowActivate;
			if (handler != null)
				handler(presentation, presentation.Window);
			return presentation;
		}

		private class PresentationList : Presentations
		{
			private readonly List<OpenPresentation> presentations;

			public PresentationList(List<OpenPresentation> presentations)
			{
				this.presentations = presentations;
			}

			public int Count
			{
				get { return presentations.Count; }
			}

			public IEnumerator GetEnumerator()
			{
				return presentations.ToArray().GetEnumerator();
			}
		}
	}

	public class PresentationWindow : DocumentWindow
	{
	}

	/// <summary>
	/// A presentation. SaveCopyAs writes the file's bytes in its own format (ppSaveAsDefault, or the
	/// format the file already has); other formats are not converted.
	/// </summary>
	public class OpenPresentation : FileBackedDocument, Presentation
	{
		internal OpenPresentation(string path)
			: base(path)
		{
			Window = new PresentationWindow();
		}

		public PresentationWindow Window { get; private set; }

		public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
		{
			bool ownFormat = FileFormat == PpSaveAsFileType.ppSaveAsDefault
				|| (FileFormat == PpSaveAsFileType.ppSaveAsPresentation && Extension == ".ppt");
			if (!ownFormat)
				throw new COMException("The stand-in does not convert presentations to another format.", HResults.E_NOTIMPL);
			CopyTo(FileName);
		}
	}
}
