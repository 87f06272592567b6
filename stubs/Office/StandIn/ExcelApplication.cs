// Stands in for the Excel application: in-memory workbooks backed by files, with a worksheet of cell values, names and custom properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace Microsoft.Office.StandIn
{
	/// <summary>Excel: Open deactivates the active workbook and activates the new one.</summary>
	public class ExcelApplication : Microsoft.Office.Interop.Excel.Application
	{
		private readonly List<OpenWorkbook> workbooks = new List<OpenWorkbook>();
		private readonly WorkbookCount workbookCount;
		private OpenWorkbook active;

		public ExcelApplication()
		{
			workbookCount = new WorkbookCount(workbooks);
		}

		public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
		public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
		/// <summary>
		/// Never raised here, since nothing closes or saves a workbook, unlike Excel.
		/// </summary>
		public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;

		/// <summary>Null when no workbook is open.</summary>
		public Workbook ActiveWorkbook
		{
			get { return active; }
		}

		public Workbooks Workbooks
		{
			get { return workbookCount; }
		}

		/// <summary>The active workbook's selected cell; null when no workbook is open.</summary>
		public Microsoft.Office.Interop.Excel.Range ActiveCell
		{
			get { return active == null ? null : active.ActiveCell; }
		}

		public OpenWorkbook Open(string path)
		{
			var workbook = new OpenWorkbook(path);
			workbooks.Add(workbook);
			var deactivate = WorkbookDeactivate;
			if (active != null && deactivate != null)
				deactivate(active);
			active = workbook;
			var handler = WorkbookActivate;
			if (handler != null)
				handler(workbook);
			return workbook;
		}

		private class WorkbookCount : Workbooks
		{
			private readonly List<OpenWorkbook> workbooks;

			public WorkbookCount(List<OpenWorkbook> workbooks)
			{
				this.workbooks = workbooks;
			}

			public int Count
			{
				get { return workbooks.Count; }
			}
		}
	}

	/// <summary>
	/// A workbook: its file's bytes, and in memory its worksheet's cell values, names and custom
	/// properties. It has one worksheet, "Sheet1", whose cell A1 is selected at first.
	/// </summary>
	public class OpenWorkbook : FileBackedDocument, Workbook
	{
		internal const string SheetName = "Sheet1";

		private readonly Dictionary<string, object> cells = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly WorkbookNames names;
		private readonly DocumentPropertyCollection customProperties = new DocumentPropertyCollection();
		private CellRange activeCell;

		internal OpenWorkbook(string path)
			: base(path)
		{
			names = new WorkbookNames(this);
			activeCell = new CellRange(this, "$A$1");
		}

		public XlFileFormat FileFormat
		{
			get
			{
				switch (Extension)
				{
					case ".xlsm": return XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
					case ".xlsb": return XlFileFormat.xlExcel12;
					case ".xltx": return XlFileFormat.xlOpenXMLTemplate;
					case ".xltm": return XlFileFormat.xlOpenXMLTemplateMacroEnabled;
					case ".xlam": return XlFileFormat.xlOpenXMLAddIn;
					case ".xls": return XlFileFormat.xlWorkbookNormal;
					case ".xlt": return XlFileFormat.xlTemplate;
					case ".xla": return XlFileFormat.xlAddIn;
					case ".csv": return XlFileFormat.xlCSV;
					case ".txt": return XlFileFormat.xlCurrentPlatformText;
					case ".xml": return XlFileFormat.xlXMLSpreadsheet;
					case ".htm":
					case ".html": return XlFileFormat.xlHtml;
					case ".mht":
					case ".mhtml": return XlFileFormat.xlWebArchive;
					case ".slk": return XlFileFormat.xlSYLK;
					case ".dif": return XlFileFormat.xlDIF;
					case ".ods": return XlFileFormat.xlOpenDocumentSpreadsheet;
					default: return XlFileFormat.xlOpenXMLWorkbook;
				}
			}
		}

		public Names Names
		{
			get { return names; }
		}

		public DocumentProperties CustomDocumentProperties
		{
			get { return customProperties; }
		}

		/// <summary>Writes the workbook file's bytes to Filename.</summary>
		public void SaveCopyAs(object Filename)
		{
			CopyTo(Filename as string);
		}

		public Microsoft.Office.Interop.Excel.Range ActiveCell
		{
			get { return activeCell; }
		}

		/// <summary>Selects a cell by its A1 address ("B2" or "$B$2").</summary>
		public void Select(string address)
		{
			var m = Regex.Match(address ?? string.Empty, @"^\$?([A-Za-z]{1,3})\$?([1-9][0-9]*)$");
			if (!m.Success)
				throw new COMException("Exception from HRESULT: 0x800A03EC", -2146827284);
			activeCell = new CellRange(this, "$" + m.Groups[1].Value.ToUpperInvariant() + "$" + m.Groups[2].Value);
		}

		internal Dictionary<string, object> Cells
		{
			get { return cells; }
		}
	}

	public class CellRange : Microsoft.Office.Interop.Excel.Range
	{
		private readonly OpenWorkbook workbook;

		internal CellRange(OpenWorkbook workbook, string address)
		{
			this.workbook = workbook;
			Address = address;
		}

		internal OpenWorkbook Workbook
		{
			get { return workbook; }
		}

		/// <summary>Absolute A1 address, e.g. "$B$2".</summary>
		public string Address { get; private set; }

		public Worksheet Worksheet
		{
			get { return new WorksheetRef(); }
		}

		public object Value2
		{
			get
			{
				object value;
				return workbook.Cells.TryGetValue(Address, out value) ? value : null;
			}
			set
			{
				if (value == null)
					workbook.Cells.Remove(Address);
				else
					workbook.Cells[Address] = value;
			}
		}

		private class WorksheetRef : Worksheet
		{
			public string Name
			{
				get { return OpenWorkbook.SheetName; }
			}
		}
	}

	/// <summary>
	/// A workbook's defined names. A name starts with a letter, '_' or '\' and holds letters,
	/// digits, '_', '.' and '\'; adding an existing name redefines it.
	/// </summary>
	public class WorkbookNames : Names
	{
		private readonly OpenWorkbook workbook;
		private readonly List<DefinedName> names = new List<DefinedName>();

		internal WorkbookNames(OpenWorkbook workbook)
		{
			this.workbook = workbook;
		}

		/// <param name="RefersTo">A cell of this workbook.</param>
		public Name Add(object Name, object RefersTo)
		{
			string name = Name as string;
			// Unlike Excel, this accepts names that look like cell references, such as "A1", "R"
			// or "C".
			if (name == null || !Regex.IsMatch(name, @"^[\p{L}_\\][\p{L}\p{Nd}_.\\]*$"))
				throw new COMException("The syntax of this name isn't correct.", -2146827284);
			// Excel also takes a formula string such as "=Sheet1!$A$1"; here only a cell of this
			// workbook is accepted.
			var cell = RefersTo as CellRange;
			if (cell == null || cell.Workbook != workbook)
				throw new COMException("Invalid procedure call or argument", HResults.InvalidArgument);

			var existing = Find(name);
			if (existing != null)
				names.Remove(existing);
			var defined = new DefinedName(this, name, cell);
			names.Add(defined);
			return defined;
		}

		internal void Remove(DefinedName name)
		{
			names.Remove(name);
		}

		private DefinedName Find(string name)
		{
			return names.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerator GetEnumerator()
		{
			return names.ToList().GetEnumerator();
		}
	}

	public class DefinedName : Name
	{
		private readonly WorkbookNames owner;

		internal DefinedName(WorkbookNames owner, string name, Microsoft.Office.Interop.Excel.Range refersTo)
		{
			this.owner = owner;
			Name = name;
			RefersToRange = refersTo;
		}

		public string Name { get; private set; }

		public Microsoft.Office.Interop.Excel.Range RefersToRange { get; private set; }

		public void Delete()
		{
			owner.Remove(this);
		}
	}
}
