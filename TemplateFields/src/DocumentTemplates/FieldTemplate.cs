/*
 * Base for Word templates whose fields are dropped from one pipeline database and later filled
 * from a chosen record. The first drop ties the document to the dropped field's database id, which
 * is stored as a custom document property. Later drops from another database are refused, and the
 * stored id is cleared again whenever the subclass counts no fields. Filling opens database access
 * for the instance and reads the field definitions and the record's values, including related
 * contact and account records when the user agrees; access is released afterwards on every path.
 * Subclasses supply the field count, the document properties, field insertion, removal and the
 * fill itself.
 */
using System;

using TemplateFields.Controls;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Microsoft.Office.Interop.Word;

using AlvaFen;
using AlvaFen.Utils;
using AlvaFen.Core;
using AlvaFen.Addins;

namespace TemplateFields.DocumentTemplates
{
    public abstract class FieldTemplate
    {
        /// <summary>
        /// Key under which LocalContent keeps this template's active database id; a null key makes
        /// the dictionary calls throw, which LoadFieldValues only logs.
        /// </summary>
        public string instanceId { get; set; }

        /// <summary>
        /// Name of the custom document property that holds the database id the template's fields
        /// came from.
        /// </summary>
        protected const string dbPropName = "PipelineDbId";
        /// <summary>
        /// Matches names of three dot-separated parts: the literal ppl, any text (which may itself
        /// contain dots), then digits; the digits may be empty, so "ppl.x." also matches.
        /// </summary>
        public static Regex TemplateIdRegex = new Regex(@"^(ppl)\.(.*)\.([0-9]*)$");
        protected const string FieldPattern = @"^(ppl)\.(.*)\.([0-9]*)$";

        /// <summary>
        /// Raised after a dropped field has been added; not raised for a null drop or for a drop
        /// refused because its database differs.
        /// </summary>
        public event EventHandler AfterFieldAdded;

        public abstract void BindCompleted(object o, EventArgs e);

        public abstract void BeforeFieldDrop(object o, DropEventArgs e);

        /// <summary>
        /// Drop order: null fields are logged and ignored, the first field sets the document's
        /// database id, and any later field must carry the same id.
        /// </summary>
        public virtual void AfterFieldDrop(object o, DropEventArgs e)
        {
            if (e.DroppedField == null)
            {
                LocalContent.GetLogger().LogIt("Null Field dropped", NLog.LogLevel.Error);
                return;
            }

            // IsFirstField counts fields, and a zero count also clears a stale stored id before
            // the new one is written.
            if (IsFirstField)
                TemplatePipelineId = e.DbId;
            else if (!PipelineIdsMatch(e.DbId))
            {
                // A field from another database is never inserted; answering yes removes the
                // template fields instead, and either way the method returns before AddNewField.
                bool dialogResult = LocalContent.GetPopups().ShowMessageFieldNotFromPipelineAsk();
                if (dialogResult)
                    RemoveTemplateFields();
                return;
            }
            AddNewField(e);
            FireAfterFieldAdded();
        }

        private void FireAfterFieldAdded()
        {
            // The delegate is copied first so a handler removed between the check and the call
            // can't leave a null to invoke.
            EventHandler handler = AfterFieldAdded;
            if (handler != null)
                handler(this, new EventArgs());
        }

        protected bool IsTemplateFieldName(string name)
        {
            // Null or empty names are rejected before the regex runs.
            return ((!string.IsNullOrEmpty(name)) && TemplateIdRegex.Match(name).Success);
        }

        protected abstract int GetFieldsCountBody();
        /// <summary>
        /// Also serves as the reset point: a count of 0 removes the stored database id, so an
        /// emptied document accepts fields from any database.
        /// </summary>
        public int GetFieldsCount()
        {
            int count = GetFieldsCountBody();
            if (count == 0)
                TemplatePipelineId = null;
            return count;
        }

        protected bool IsFirstField
        {
            get { return (GetFieldsCount() == 0); }
        }

        /// <summary>
        /// Drives the ribbon's fill and clear buttons; any exception while counting is logged at
        /// debug level and reads as no fields.
        /// </summary>
        public bool IsFillEnabled()
        {
            try
            {
                return (GetFieldsCount() > 0);
            }
            catch (Exception e)
            {
                LocalContent.GetLogger().LogIt(e, NLog.LogLevel.Debug);
            }
            return false;
        }

        /// <summary>
        /// Read and written through the document's custom properties on each access, not kept in a
        /// field.
        /// </summary>
        public string TemplatePipelineId
        {
            get { return GetTemplatePipelineId(); }
            set { SetTemplatePipelineId(value); }
        }

        /// <summary>
        /// Entry point from the ribbon; any exception from the subclass body is logged with its
        /// full text, shown to the user as a generic cannot-do message and not rethrown.
        /// </summary>
        public void FillTemplate(string entityName, string Id)
        {
            try
            {
                FillTemplateBody(entityName, Id);
            }
            catch (Exception e)
            {
                LocalContent.GetLogger().LogIt(string.Format("Error filling template: {0}", e.ToString()));
                LocalContent.GetPopups().ShowMessageCannotDoThisAction();
            }

        }
        public abstract void FillTemplateBody(string entityName, string Id);

        /// <summary>
        /// The record's value of a template field id ("Entity.COLUMN" and the counter) as text,
        /// empty when the record has none; isCheckbox tells whether the field is a checkbox.
        /// </summary>
        protected string GetFieldText(string torleviaFieldName, IEnumerable<AlvaFen.Database.EntityModel.Field> fields, Dictionary<string, object> values, out bool isCheckbox)
        {
            // Assumes every id yields an "entity.column" pair; a non-matching one makes index 1
            // throw.
            string fieldEntityName = torleviaFieldName.Split('.')[0];
            string fieldColumnName = torleviaFieldName.Split('.')[1];

            // Definitions are matched on both column and entity, e.g. Opportunity.NAME.2 looks for
            // column NAME of entity Opportunity; no match means not a checkbox.
            AlvaFen.Database.EntityModel.Field droppedField =
                fields.Where(x => x.ColumnName == fieldColumnName && x.EntityName == fieldEntityName).FirstOrDefault();
            isCheckbox = droppedField != null && droppedField.Type == "CHECKBOX";

            // The value key leaves out the counter: the same id gives the key Opportunity.NAME.
            string valueKey = fieldEntityName + "." + fieldColumnName;
            return values.ContainsKey(valueKey) ? values[valueKey].ToString() : string.Empty;
        }

        protected abstract void AddNewField(DropEventArgs e);
        public abstract void RemoveTemplateFields();

        #region DocumentProperties methods
        protected abstract Microsoft.Office.Core.DocumentProperties GetDocumentProperties();

        protected string GetTemplatePipelineId()
        {
            return ReadDocumentProperty(GetDocumentProperties(), dbPropName);
        }

        /// <summary>
        /// Replaces rather than updates: an existing property is deleted first, and a null id
        /// leaves the document without the property, which GetTemplatePipelineId then reads as
        /// null.
        /// </summary>
        protected void SetTemplatePipelineId(string dbId)
        {
            var docProperties = GetDocumentProperties();

            if (ReadDocumentProperty(docProperties, dbPropName) != null)
                docProperties[dbPropName].Delete();

            if (dbId != null)
                docProperties.Add(dbPropName, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, dbId);
        }

        protected bool PipelineIdsMatch(string fieldsPipelineId)
        {
            // Plain string equality, so a null stored id matches only a null drop id.
            return TemplatePipelineId == fieldsPipelineId;
        }
        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the value's text, or null when
        /// props is null or no property has that name.
        /// </summary>
        protected string ReadDocumentProperty(Microsoft.Office.Core.DocumentProperties props, string propertyName)
        {
            if (props != null)
                foreach (Microsoft.Office.Core.DocumentProperty property in props)
                    if (property.Name == propertyName)
                        return property.Value.ToString();
            return null;
        }

        #endregion


        #region LoadFieldValuesForTempalte
        protected Dictionary<string, object> loadFieldValues(AlvaFen.Database.Torlevia.TorleviaStorage torleviaStorage, string entityName, string entityId)
        {
            // Picks the loader by entity name; Lead uses the opportunity loader, which then reads
            // Lead-prefixed keys, and any other name gives null.
            switch (entityName)
            {
                case "Opportunity":
                    return loadOpptyValues(torleviaStorage, entityName, entityId);
                case "Lead":
                    return loadOpptyValues(torleviaStorage, entityName, entityId);
                case "Account":
                    return loadAccountValues(torleviaStorage, entityId);
                case "Contact":
                    return loadContactValues(torleviaStorage, entityId);
            }
            return null;
        }

        /// <summary>
        /// Returns the opportunity's values, optionally merged with its key contact's and customer
        /// account's values. A null loadRelated means ask: the question comes only when at least
        /// one related id is non-blank, and the answer serves both. Related loads pass false, so no
        /// second question appears. The extended record must hold the entityName-prefixed
        /// KEYCUSTOMER_CONTACT and CUSTOMER_ACCOUNT keys, as the indexer throws otherwise.
        /// </summary>
        protected Dictionary<string, object> loadOpptyValues(AlvaFen.Database.Torlevia.TorleviaStorage torleviaStorage, string entityName, string entityId, bool? loadRelated = null)
        {
            var ret = torleviaStorage.getOpportunityExtended(entityId);
            if (ret == null)
                return new Dictionary<string, object>();

            //Ask only the first time
            if ((!((string.IsNullOrWhiteSpace(ret[entityName+".KEYCUSTOMER_CONTACT"].ToString())) && (string.IsNullOrWhiteSpace(ret[entityName+".CUSTOMER_ACCOUNT"].ToString())))))
                loadRelated = loadRelated ?? LocalContent.GetPopups().ShowMessageFillRelatedEntities();

            // Merging is skipped when the answer was no, and also when no question was asked
            // because both ids are blank.
            if (!(loadRelated != null && (bool)loadRelated))
                return ret;

            if (!string.IsNullOrWhiteSpace(ret[entityName+".KEYCUSTOMER_CONTACT"].ToString()))
            {
                var valuesOrg = loadContactValues(torleviaStorage, ret[entityName + ".KEYCUSTOMER_CONTACT"].ToString(), false);
                if (valuesOrg != null) 
                {
                    // Union drops only pairs equal in both key and value; a key present on both
                    // sides with differing values reaches ToDictionary twice and throws.
                    ret = ret.Union(valuesOrg).ToDictionary(x => x.Key, x => x.Value);
                }
            }

            if (!string.IsNullOrWhiteSpace(ret[entityName+".CUSTOMER_ACCOUNT"].ToString()))
            {
                var valuesOrg = loadAccountValues(torleviaStorage, ret[entityName + ".CUSTOMER_ACCOUNT"].ToString(), false);
                if (valuesOrg != null) 
                {
                    ret = ret.Union(valuesOrg).ToDictionary(x => x.Key, x => x.Value);
                }
            }

            return ret;
        }

        /// <summary>
        /// Account values come straight from the address book record, with no related lookup.
        /// </summary>
        protected Dictionary<string, object> loadAccountValues(AlvaFen.Database.Torlevia.TorleviaStorage torleviaStorage, string entityId, bool? loadRelated = null)
        {
            return torleviaStorage.getAddressbookExtended(entityId);
        }

        /// <summary>
        /// Same pattern as loadOpptyValues for a contact: the question comes only when
        /// Contact.ACCOUNT_ID is non-blank, and a yes merges that account's values.
        /// </summary>
        protected Dictionary<string, object> loadContactValues(AlvaFen.Database.Torlevia.TorleviaStorage torleviaStorage, string entityId, bool? loadRelated = null)
        {
            var ret = torleviaStorage.getAddressbookExtended(entityId);
            if (ret == null)
                return new Dictionary<string, object>();
            //Ask only the first time
            if (!(string.IsNullOrWhiteSpace(ret["Contact.ACCOUNT_ID"].ToString()))) {
                loadRelated = loadRelated ?? LocalContent.GetPopups().ShowMessageFillRelatedEntities();
            }

            if (!(loadRelated != null && (bool)loadRelated))
                return ret;

            if (!string.IsNullOrWhiteSpace(ret["Contact.ACCOUNT_ID"].ToString()))
            {
                var valuesOrg = loadAccountValues(torleviaStorage, ret["Contact.ACCOUNT_ID"].ToString(), false);
                if (valuesOrg != null)
                {
                    ret = ret.Union(valuesOrg).ToDictionary(x => x.Key, x => x.Value);
                }
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// Fills the ref arguments only when database access is granted; otherwise they keep what
        /// the caller passed. The database used is the one stored in the document, or, for a
        /// document without one, the last database opened according to the connection token.
        /// </summary>
        protected void LoadFieldValues(string entityName, string entityId, ref IEnumerable<AlvaFen.Database.EntityModel.Field> fields, ref Dictionary<string, object> fieldValues)
        {
            try
            {
                if (LocalContent.GetCCManager() == null || !LocalContent.GetCCManager().Init())
                    throw new AlvaFen.Utils.AccessDenied("Can't get access to torlevia!");

                LocalContent.GetCCManager().Init();
                LocalContent.SetActiveDbId(instanceId, string.IsNullOrEmpty(GetTemplatePipelineId()) ? LocalContent.GetCCManager().token.lastOpenedDbGuid : GetTemplatePipelineId());

                if (LocalContent.GetDBAccess(instanceId))
                {
                    fields = LocalContent.GetActiveCControler(instanceId).DataSources.PStorage.GetFields();
                    fieldValues = loadFieldValues(LocalContent.GetActiveCControler(instanceId).DataSources.PStorage, entityName, entityId);
                }

            }
            catch (Exception e)
            {
                // Errors are only logged, with an extra message for an incompatible token; callers
                // see no exception.
                LocalContent.GetLogger().LogIt(e, NLog.LogLevel.Error);
                if (LocalContent.GetCCManager().RaisedException is AlvaFen.Utils.TokenIncompatible)
                    LocalContent.GetPopups().ShowMessageTorleviaIsNotCompatible();
            }
            finally
            {
                // Access is released on every path, including failures before it was granted.
                LocalContent.RemoveDBAccess();
            }
        }

    }
}
