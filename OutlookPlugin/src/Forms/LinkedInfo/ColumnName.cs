/*
 * Turns an entity attribute into a column label for the linked-info views. The label is the custom
 * name from a configured Field row when that row is marked as not localized, and the caller's
 * localized text otherwise. The match uses the LINQ to SQL Column attribute on the entity class's
 * property. A null field list behaves as empty, so every lookup then returns the localized name.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using AlvaFen.Database.EntityModel;

namespace OutlookPlugin.Forms.LinkedInfo
{
    internal class ColumnName
    {
        private readonly IEnumerable<Field> fields;

        public ColumnName(IEnumerable<Field> fields)
        {
            this.fields = fields;
        }

        /// <summary>
        /// A field matches when its EntityName equals entityName and its ColumnName equals the
        /// mapped column of property attrName on T; a non-null ColumnName is required. If the
        /// property has no Column attribute, the mapped name is null and nothing can match. Only
        /// the first match is used, and only a UseLang of 0 swaps in its Name.
        /// </summary>
        public string GetName<T>(string entityName, string localizedName, string attrName)
        {
            Field field = (fields ?? Enumerable.Empty<Field>()).Where(x => x.EntityName == entityName &&
                x.ColumnName == GetColumnName<T>(attrName)
                && x.ColumnName != null).FirstOrDefault();

            if (field != null && field.UseLang == 0) {
                return field.Name;
            }
            return localizedName;
        }

        public string GetOpptyColName(string localizedName, string attrName)
        {
            return GetName<UpTimeOpPtY>("Opportunity",localizedName, attrName);
        }

        public string GetLeadColName(string localizedName, string attrName)
        {
            return GetName<UpTimeOpPtY>("Lead", localizedName, attrName);
        }

        public string GetContactColName(string localizedName, string attrName)
        {
            return GetName<UpTimeAddressBook>("Contact", localizedName, attrName);
        }

        public string GetAccountColName(string localizedName, string attrName)
        {
            return GetName<UpTimeAddressBook>("Account", localizedName, attrName);
        }


        /// <summary>
        /// The Column attribute is read again for each field tested. attrName must name a public
        /// property of T, because GetProperty returns null otherwise and the next call throws.
        /// </summary>
        private string GetColumnName<T>(string attrName) {
           ColumnAttribute column =  typeof(T).GetProperty(attrName).GetCustomAttributes(true).OfType<ColumnAttribute>().FirstOrDefault() ?? new System.Data.Linq.Mapping.ColumnAttribute();
            return column.Name;    
        }
    }
}
