// Stands in for the PowerPoint interop types (Microsoft.Office.Interop.PowerPoint); PowerPointPlugin declares its own copy of Presentations and the WindowActivate delegate.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	public interface Collection : IEnumerable
	{
	}

	public interface Presentations : Collection, IEnumerable
	{
		int Count { get; }
	}

	public interface _Application
	{
		Presentations Presentations { get; }
		Presentation ActivePresentation { get; }
	}

	public delegate void EApplication_WindowActivateEventHandler(Presentation Pres, DocumentWindow Wn);

	public interface EApplication_Event
	{
		event EApplication_WindowActivateEventHandler WindowActivate;
	}

	public interface Application : _Application, EApplication_Event
	{
	}

	public interface _Presentation
	{
		string Name { get; }
		string FullName { get; }
		void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts);
	}

	public interface Presentation : _Presentation
	{
	}

	public interface DocumentWindow
	{
	}

	/// <summary>
	/// Declares just two of PowerPoint's save formats, with PowerPoint's values.
	/// </summary>
	public enum PpSaveAsFileType
	{
		ppSaveAsPresentation = 1,
		ppSaveAsDefault = 11
	}
}
