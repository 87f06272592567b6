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
            return (from Microsoft.Office.Interop.Excel.Name x in wb.Names
                    where IsTemplateFieldName(x.Name)
                    select x).Count();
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
