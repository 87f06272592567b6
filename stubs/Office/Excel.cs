// Stands in for the Excel interop types (Microsoft.Office.Interop.Excel) that the add-ins call.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
	public interface _Application
	{
		Workbook ActiveWorkbook { get; }
		Workbooks Workbooks { get; }
		Range ActiveCell { get; }
	}

	public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
	public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);

	/// <summary>
	/// Only four of Excel's application events are declared here.
	/// </summary>
	public interface AppEvents_Event
	{
		event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
		event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
		event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
	}

	public interface Application : _Application, AppEvents_Event
	{
	}

	public interface Workbooks
	{
		int Count { get; }
	}

	public interface _Workbook
	{
		string Name { get; }
		string FullName { get; }
		XlFileFormat FileFormat { get; }
		Names Names { get; }
		DocumentProperties CustomDocumentProperties { get; }
		void SaveCopyAs(object Filename);
	}

	public interface Workbook : _Workbook
	{
	}

	public interface Names : IEnumerable
	{
		Name Add(object Name, object RefersTo);
	}

	public interface Name
	{
		string Name { get; }
		Range RefersToRange { get; }
		void Delete();
	}

	/// <summary>A single cell.</summary>
	public interface Range
	{
		string Address { get; }
		object Value2 { get; set; }
		Worksheet Worksheet { get; }
	}

	public interface Worksheet
	{
		string Name { get; }
	}

	/// <summary>
	/// Only some of Excel's formats are declared, with Excel's values; Excel has more, such as
	/// xlExcel8 (56).
	/// </summary>
	public enum XlFileFormat
	{
		xlSYLK = 2,
		xlCSV = 6,
		xlDIF = 9,
		xlTemplate = 17,
		xlAddIn = 18,
		xlHtml = 44,
		xlWebArchive = 45,
		xlXMLSpreadsheet = 46,
		xlExcel12 = 50,
		xlOpenXMLWorkbook = 51,
		xlOpenXMLWorkbookMacroEnabled = 52,
		xlOpenXMLTemplateMacroEnabled = 53,
		xlOpenXMLTemplate = 54,
		xlOpenXMLAddIn = 55,
		xlOpenDocumentSpreadsheet = 60,
		xlWorkbookNormal = -4143,
		xlCurrentPlatformText = -4158
	}
}
