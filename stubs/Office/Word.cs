// Stands in for the Word interop types (Microsoft.Office.Interop.Word) that the add-ins call.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
	public interface _Application
	{
		Document ActiveDocument { get; }
		Documents Documents { get; }
		Selection Selection { get; }
	}

	public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
	public delegate void ApplicationEvents4_QuitEventHandler();

	public interface ApplicationEvents4_Event
	{
		event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
		event ApplicationEvents4_QuitEventHandler Quit;
	}

	public interface Application : _Application, ApplicationEvents4_Event
	{
	}

	public interface Documents
	{
		int Count { get; }
	}

	public interface _Document
	{
		string Name { get; }
		string FullName { get; }
		/// <summary>A WdSaveFormat value.</summary>
		int SaveFormat { get; }
		string WordOpenXML { get; }
		ContentControls ContentControls { get; }
		CustomXMLParts CustomXMLParts { get; }
		DocumentProperties CustomDocumentProperties { get; }
	}

	public delegate void DocumentEvents2_CloseEventHandler();
	public delegate void DocumentEvents2_ContentControlBeforeDeleteEventHandler(ContentControl OldContentControl, bool InUndoRedo);

	public interface DocumentEvents2_Event
	{
		event DocumentEvents2_CloseEventHandler Close;
		event DocumentEvents2_ContentControlBeforeDeleteEventHandler ContentControlBeforeDelete;
	}

	public interface Document : _Document, DocumentEvents2_Event
	{
	}

	public interface Window
	{
	}

	public interface Selection
	{
		Range Range { get; }
	}

	public interface Range
	{
		string Text { get; set; }
		ContentControls ContentControls { get; }
	}

	public interface ContentControls : IEnumerable
	{
		/// <summary>
		/// Word's interop takes Range by ref and lets Type default to rich text; this stub takes
		/// Range by value and requires Type.
		/// </summary>
		ContentControl Add(WdContentControlType Type, object Range);
	}

	public interface ContentControl
	{
		string Title { get; set; }
		string Tag { get; set; }
		bool LockContents { get; set; }
		bool Checked { get; set; }
		WdContentControlType Type { get; }
		Range Range { get; }
		XMLMapping XMLMapping { get; }
		void SetPlaceholderText(BuildingBlock BuildingBlock, Range Range, string Text);
		void Delete(bool DeleteContents = false);
	}

	public interface BuildingBlock
	{
	}

	public interface XMLMapping
	{
		bool SetMapping(string XPath, string PrefixMapping, CustomXMLPart Source);
	}

	/// <summary>
	/// This stub names only two of Word's content control types, text and check box, with the same
	/// numbers Word gives them; Word's other types, such as rich text, picture, drop-down list and
	/// date, have no name here.
	/// </summary>
	public enum WdContentControlType
	{
		wdContentControlText = 1,
		wdContentControlCheckBox = 8
	}

	/// <summary>
	/// Value 24 is deliberately left without a name (AlvaFen's OfficeFileTypes maps it by number).
	/// </summary>
	public enum WdSaveFormat
	{
		wdFormatDocument = 0,
		wdFormatDocument97 = 0,
		wdFormatTemplate = 1,
		wdFormatTemplate97 = 1,
		wdFormatText = 2,
		wdFormatTextLineBreaks = 3,
		wdFormatDOSText = 4,
		wdFormatDOSTextLineBreaks = 5,
		wdFormatRTF = 6,
		wdFormatUnicodeText = 7,
		wdFormatEncodedText = 7,
		wdFormatHTML = 8,
		wdFormatWebArchive = 9,
		wdFormatFilteredHTML = 10,
		wdFormatXML = 11,
		wdFormatXMLDocument = 12,
		wdFormatXMLDocumentMacroEnabled = 13,
		wdFormatXMLTemplate = 14,
		wdFormatXMLTemplateMacroEnabled = 15,
		wdFormatDocumentDefault = 16,
		wdFormatPDF = 17,
		wdFormatXPS = 18,
		wdFormatFlatXML = 19,
		wdFormatFlatXMLMacroEnabled = 20,
		wdFormatFlatXMLTemplate = 21,
		wdFormatFlatXMLTemplateMacroEnabled = 22,
		wdFormatOpenDocumentText = 23
	}
}
