/*
 * Keeps template fields in Word as content controls. A dropped field becomes a locked control at
 * the selection, tagged with a generated name and mapped to an element of a custom XML part under
 * a fixed namespace, created on first use. Controls count as fields when IsTemplateFieldName
 * accepts their tag; filling writes loaded values into them and removal unlocks, clears and
 * deletes them. Each operation reads the active document afresh through doc.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.Torlevia;
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaFen;
using TemplateFields.Controls;
using TemplateFields.DocumentTemplates;
using System.Windows.Forms;

namespace WordPlugin
{
    public class WordFieldTemplate : FieldTemplate
    {
        /// <summary>
        /// Namespace of the custom XML part and of the ns prefix in every XPath; parts already in
        /// documents are only found while it stays the same.
        /// </summary>
        protected const string xmlNameSpace = "http://schemas.crmvendor.example/vsto/torleviadata";
        protected Microsoft.Office.Interop.Word._Application _app = null;

        public WordFieldTemplate(Microsoft.Office.Interop.Word._Application _app) : base()
        {
            this._app = _app;
        }
        protected _Document doc
        {
            // Null when reading the active document throws, such as with no document open.
            get
            {
                try
                {
                    return _app.ActiveDocument;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public override void BeforeFieldDrop(object o, DropEventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the ribbon when the bind completes.
        /// </summary>
        public override void BindCompleted(object o, EventArgs e)
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        protected override int GetFieldsCountBody()
        {
            return TorleviaControls.Count();
        }

        protected IEnumerable<ContentControl> TorleviaControls
        {
            get
            {
                if (doc != null && doc.ContentControls != null)
                {
                    // The filter runs lazily, so the tags are checked when a caller enumerates,
                    // not when the property is read.
                    return doc.ContentControls.OfType<ContentControl>().Where(x => IsTemplateFieldName(x.Tag));  
                }
                else
                {
                    // Without a document the result is empty, so counts are zero and loops do
                    // nothing.
                    return new List<ContentControl>();
                }
            }
        }

        protected override void AddNewField(DropEventArgs e)
        {
            
            // Reading the part first creates it if the document has none, before any control is
            // added.
            CustomXMLPart mappedXmlPart = MappedXmlPart;
            ContentControl cc;
            try
            {
                // A COM failure while adding is logged and the drop is abandoned.
                cc = AddContentControl(e);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                return;
            }
            cc.Title = e.DroppedField.EntityName + ": " + e.DroppedField.LocalizedName;
            cc.Tag = GetFreeName(e.DroppedField);
            cc.SetPlaceholderText(null, null, e.DroppedField.LocalizedName);
            // Locked so the user can't type into the field; filling unlocks it briefly.
            cc.LockContents = true;

            // With field ID Name the path is ns:torleviadata/ns:Name, resolved through the ns
            // prefix registered in MappedXmlPart.
            string xpath = string.Format("ns:torleviadata/ns:{0}", e.DroppedField.ID);
            // The element is added only when missing, so every control for the same field maps to
            // one node.
            if (MappedXmlPart.SelectSingleNode(xpath) == null)
            {
                mappedXmlPart.AddNode(mappedXmlPart.SelectSingleNode("/ns:torleviadata"), e.DroppedField.ID, xmlNameSpace, null, MsoCustomXMLNodeType.msoCustomXMLNodeElement, "");
            }
              
            // If mapping fails the control is unlocked, emptied and deleted, leaving no unmapped
            // field behind.
            if (!cc.XMLMapping.SetMapping(xpath, string.Format("xmlns:ns='{0}'", xmlNameSpace), MappedXmlPart))
            {
                LocalContent.GetLogger().LogIt(string.Format("Mapping of field to xml failed. xpath: {0}", xpath), NLog.LogLevel.Error);
                cc.LockContents = false;
                cc.Range.Text = string.Empty;
                cc.Delete(false);
            }
        }

        public override void RemoveTemplateFields()
        {
            Range myRange;
            // A copy is enumerated, since deleting from the live collection would skip controls.
            foreach (ContentControl cc in TorleviaControls.ToList())
            {
                // Unlocked first, since a locked control's contents can't be changed.
                cc.LockContents = false;
                // The range is kept before Delete and cleared afterwards, because Delete with no
                // argument leaves the contents in place.
                myRange = cc.Range;
                
                if (cc.Type == WdContentControlType.wdContentControlText) {
                    cc.Range.Text = string.Empty;
                } else  if (cc.Type == WdContentControlType.wdContentControlCheckBox) {                  
                    cc.Checked = false;
                }
                cc.Delete();
                myRange.Text = string.Empty;
            }
        }
        private ContentControl AddContentControl(DropEventArgs e)
        {
            // Only the type CHECKBOX yields a checkbox; every other type yields a plain text
            // control at the selection.
            switch (e.DroppedField.Type)
            {
                case "CHECKBOX":
                    return _app.Selection.Range.ContentControls.Add(WdContentControlType.wdContentControlCheckBox, System.Reflection.Missing.Value);
                default:
                    return _app.Selection.Range.ContentControls.Add(WdContentControlType.wdContentControlText, System.Reflection.Missing.Value);
            }
        }
        public override void FillTemplateBody(string entityName, string Id)
        {
            
            IEnumerable<AlvaFen.Database.EntityModel.Field> fields = null;
            Dictionary<string, object> values = null;
            // LoadFieldValues fills both the field list and the value map for this record.
            LoadFieldValues(entityName, Id, ref fields, ref values);

            foreach (ContentControl cc in TorleviaControls)
            {
                bool isCheckbox;
                // The tag's id picks the value; isCheckbox says whether it goes into the check
                // state or the text.
                string textValue = GetFieldText(cc.GetTorleviaFieldId(), fields, values, out isCheckbox);
                // A dropped control is locked; it is unlocked for the fill and locked again after.
                cc.LockContents = false;
                if (isCheckbox)
                {
                    // Only the exact text "1" checks the box; any other value unchecks it.
                    cc.Checked = textValue == "1";
                }
                else
                {
                    cc.Range.Text = textValue.Length > 0 ? textValue : " "; //it must be filled with something so that the empty cc contoll can be filled
                }
                cc.LockContents = true;
            }
        }
        private CustomXMLPart MappedXmlPart
        {
            get
            {
                // The first part with the namespace is used; if none exists, one with an empty
                // root is added to the document.
                CustomXMLPart mappedXmlPart =
                    doc.CustomXMLParts.SelectByNamespace(xmlNameSpace)
                    .OfType<CustomXMLPart>().FirstOrDefault();

                if (mappedXmlPart == null)
                {
                    string baseXml = string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?><torleviadata xmlns=\"{0}\"> </torleviadata>", xmlNameSpace);
                    mappedXmlPart = doc.CustomXMLParts.Add(baseXml, System.Reflection.Missing.Value);
                }
                // The prefix is registered only when missing, so later XPaths with ns resolve
                // against this namespace.
                if (string.IsNullOrEmpty(mappedXmlPart.NamespaceManager.LookupNamespace("ns")))
                {
                    mappedXmlPart.NamespaceManager.AddNamespace("ns", xmlNameSpace);
                }
                return mappedXmlPart;
            }
        }
        private string GetFreeName(DroppableField field)
        {
            // The suffix is always 1, so field ID Name always gives ppl.Name.1.
            return string.Format("ppl.{0}.1", field.ID);
        }

        protected override DocumentProperties GetDocumentProperties()
        {


            return doc == null ? null : doc.CustomDocumentProperties;
        }
    }
}
