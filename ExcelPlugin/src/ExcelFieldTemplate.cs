using System.Linq;
using System.Text.RegularExpressions;
using Office = Microsoft.Office.Core;
using AlvaFen.Database.Torlevia;
using AlvaFen;
using TemplateFields.DocumentTemplates;
using TemplateFields;
using TemplateFields.Controls;
using System;





namespace ExcelPlugin
{
    /// <summary>
    /// Represents Excel document
    /// </summary>
    public class ExcelFieldTemplate : FieldTemplate
    {
        /// <summary>
        /// Excel application
        /// </summary>
        protected Microsoft.Office.Interop.Excel._Application _app;
        /// <summary>
        /// Current workbook
        /// </summary>
        protected Microsoft.Office.Interop.Excel._Workbook wb
        {

            get { return _app.ActiveWorkbook; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_app"></param>
        public ExcelFieldTemplate(Microsoft.Office.Interop.Excel._Application _app)
        {
            this._app = _app;
        }

        /// <summary>
        /// Bind is done
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        public override void BindCompleted(object o, EventArgs e)
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        /// <summary>
        /// Before field drop
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        public override void BeforeFieldDrop(object o, DropEventArgs e)
        {
        }

        /// <summary>
        /// Gets count of template field names in Excel workbook
        /// </summary>
        /// <returns></returns>
        protected override int GetFieldsCountBody()
        {
            // Only names that pass IsTemplateFieldName are counted; other workbook names are
            // ignored.
            return TemplateFieldNames.Count;
        }

        /// <summary>
        /// Last actions after dropping field
        /// </summary>
        public override void AfterFieldDrop(object o, DropEventArgs e)
        {
            // The active workbook can be null, for example when no workbook is open, so the drop
            // is only logged.
            if (wb == null)
            {
                LocalContent.GetLogger().LogIt("No active Workbook.", NLog.LogLevel.Info);
                return;
            }
            base.AfterFieldDrop(o, e);
        }

        /// <summary>
        /// Template field names of the active workbook, copied so names can be deleted while
        /// walking them.
        /// </summary>
        protected System.Collections.Generic.List<Microsoft.Office.Interop.Excel.Name> TemplateFieldNames
        {
            get
            {
                return (from Microsoft.Office.Interop.Excel.Name x in wb.Names
                        where IsTemplateFieldName(x.Name)
                        select x).ToList();
            }
        }

        /// <summary>
        /// Names the active cell after the dropped field and shows the field's name in it until
        /// the template is filled. A cell holds at most one template field.
        /// </summary>
        protected override void AddNewField(DropEventArgs e)
        {
            Microsoft.Office.Interop.Excel.Range cell = _app.ActiveCell;
            if (TemplateFieldNames.Any(x => x.RefersToRange.Worksheet.Name == cell.Worksheet.Name && x.RefersToRange.Address == cell.Address))
            {
                LocalContent.GetPopups().ShowMessageCellAlreadyContainsTemplateField();
                return;
            }
            wb.Names.Add(GetFreeName(e.DroppedField), cell);
            cell.Value2 = e.DroppedField.LocalizedName;
        }

        /// <summary>
        /// Writes the chosen record's values into the named cells. A checkbox field gets TRUE only
        /// for the value "1"; a field without a value is emptied.
        /// </summary>
        public override void FillTemplateBody(string entityName, string Id)
        {
            System.Collections.Generic.IEnumerable<AlvaFen.Database.EntityModel.Field> fields = null;
            System.Collections.Generic.Dictionary<string, object> values = null;
            LoadFieldValues(entityName, Id, ref fields, ref values);

            foreach (Microsoft.Office.Interop.Excel.Name name in TemplateFieldNames)
            {
                // The name holds the field id with '-' written as '\', followed by the counter.
                bool isCheckbox;
                string textValue = GetFieldText(GetTorleviaFieldId(name.Name).Replace('\\', '-'), fields, values, out isCheckbox);
                if (isCheckbox)
                    name.RefersToRange.Value2 = textValue == "1";
                else
                    name.RefersToRange.Value2 = textValue;
            }
        }

        /// <summary>
        /// Empties every template field cell and deletes its name.
        /// </summary>
        public override void RemoveTemplateFields()
        {
            foreach (Microsoft.Office.Interop.Excel.Name name in TemplateFieldNames)
            {
                name.RefersToRange.Value2 = null;
                name.Delete();
            }
        }

        /// <summary>
        /// Iterates non-used naming key for dropped field
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private string GetFreeName(DroppableField field)
        {
            var usedNames = (from Microsoft.Office.Interop.Excel.Name x in wb.Names
                             select x.Name).ToList();
            var newName = field.ID.Replace('-', '\\');
            var tagTemplate = "ppl.{0}.{1}";
            var counter = 1;
            while (usedNames.Any(x => x == string.Format(tagTemplate, newName, counter)))
            {
                counter++;
            }
            return string.Format(tagTemplate, newName, counter);
        }


        /// <summary>
        /// Gets an object for working with custom document properties
        /// </summary>
        /// <returns></returns>
        protected override Microsoft.Office.Core.DocumentProperties GetDocumentProperties()
        {
            return wb.CustomDocumentProperties;
        }

        /// <summary>
        /// Gets Torlevia field's ID
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetTorleviaFieldId(string name)
        {
            // Returns groups 2 and 3 joined by a dot, or an empty string when the name does not
            // match.
            Match m = TemplateIdRegex.Match(name);
            if (m.Success)
            {
                return string.Format("{0}.{1}", m.Groups[2], m.Groups[3]);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
