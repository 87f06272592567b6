/*
 * Copies data between objects and SQLite results by reflection, matching on names and on LINQ to
 * SQL Column and Table attributes. Entity to entity copying pairs properties that share a name,
 * and one overload routes ID into a type-specific key property. For the database side,
 * getTableMappingInfo builds a column-name to property map that TableToSqlParams and
 * SQLResultTOList rely on. SQLResultTOListGeneric instead matches columns straight to property
 * names and logs failed reads rather than throwing. Every method is static, and the list builders
 * advance the reader themselves until Read returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Microsoft.Win32;
using System.Windows;
using System.Diagnostics;
using System.Data.SQLite;
using System.Data.Common;
using System.Data.Linq.Mapping;
using AlvaFen.Database.EntityModel;

namespace AlvaFen.Remapping
{
    class GenericRemapp
    {
        /// <summary>
        /// Writes into _existing when it is given, otherwise into a fresh TO, and a null _from
        /// returns _existing untouched. Only properties whose names exist on both runtime types are
        /// copied, and their types must be assignable or SetValue throws. ID is never copied to ID:
        /// an UpTimeOpPtY source puts it in OpportunityID, UpTimeStage in StageID,
        /// UpTimeAddressBook in AddressBookID, and any other source drops it.
        /// </summary>
        public static TO SimpleEntityToEntity<TO, FROM>(FROM _from, TO _existing)
            where TO : new()
        {
            if (_from == null)
            {
                return _existing;
            }
            TO returnObject = new TO();
            if (_existing != null)
            {
                returnObject = _existing;
            }

            PropertyInfo[] _fromProps = _from.GetType().GetProperties();
            for (int i = 0; i < _fromProps.Count(); i++)
            {
                // The lookup uses the target's runtime type, so a source property with no
                // same-named target property is silently skipped.
                PropertyInfo property = returnObject.GetType().GetProperty(_fromProps[i].Name);
                if (property != null)
                {
                    if (property.Name == "ID")
                    {
                        // Source types are compared by simple Name only, so a same-named type from
                        // another namespace would take the same branch.
                        if (typeof(UpTimeOpPtY).Name == _from.GetType().Name)
                        {
                            returnObject.GetType().GetProperty("OpportunityID").SetValue(returnObject, _fromProps[i].GetValue(_from, null), null);
                        }
                        else
                            if (typeof(UpTimeStage).Name == _from.GetType().Name)
                            {
                                returnObject.GetType().GetProperty("StageID").SetValue(returnObject, _fromProps[i].GetValue(_from, null), null);
                            }
                            else
                                if (typeof(UpTimeAddressBook).Name == _from.GetType().Name)
                                {
                                    returnObject.GetType().GetProperty("AddressBookID").SetValue(returnObject, _fromProps[i].GetValue(_from, null), null);
                                }
                    }
                    else
                    {
                        property.SetValue(returnObject, _fromProps[i].GetValue(_from, null), null);
                    }
                }
            }
            return returnObject;
        }


        /// <summary>
        /// Always returns a new TO and never reuses an existing object. _from must be non-null
        /// because GetType is called on it. With ignorePrimaryKey the target's ID keeps whatever
        /// value TO's constructor gives it.
        /// </summary>
        public static TO SimpleEntityToEntity<TO, FROM>(FROM _from, bool ignorePrimaryKey = false)
                    where TO : new()
        {
            TO returnObject = new TO();

            PropertyInfo[] _fromProps = _from.GetType().GetProperties();
            for (int i = 0; i < _fromProps.Count(); i++)
            {
                // Skipping happens before the target lookup, so ID is left out even when both
                // types have it.
                if (ignorePrimaryKey == true && _fromProps[i].Name == "ID")
                {
                    continue;
                }
                PropertyInfo property = returnObject.GetType().GetProperty(_fromProps[i].Name);
                if (property != null)
                {
                    property.SetValue(returnObject, _fromProps[i].GetValue(_from, null), null);
                }
            }
            return returnObject;
        }

        private static void setProperty<To>(To containingObject, string propertyName, object newValue)
        {
            containingObject.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, containingObject, new object[] { newValue });
        }


        /// <summary>
        /// Keys are the Name values written in each Column attribute, not property names, and
        /// properties without the attribute are left out. Two properties declaring the same column
        /// name make Dictionary.Add throw, and so does a Column attribute with no Name, because its
        /// key is null.
        /// </summary>
        public static Dictionary<string, PropertyInfo> getTableMappingInfo(Type tableType)
        {
            Dictionary<string, PropertyInfo> mappingInfo = new Dictionary<string, PropertyInfo>();

            PropertyInfo[] tableProperties = tableType.GetProperties();
            foreach (PropertyInfo property in tableProperties)
            {
                var attributes = property.GetCustomAttributes(typeof(ColumnAttribute), false);
                if (attributes.Length > 0)
                {
                    // Only the first Column attribute on a property is used.
                    mappingInfo.Add((attributes[0] as ColumnAttribute).Name, property);
                }
            }
            return mappingInfo;
        }

        /// <summary>
        /// The type must carry a Table attribute. Without one, FirstOrDefault and the as-cast yield
        /// null and reading Name throws.
        /// </summary>
        public static string getTableInfo(Type tableType)
        {
            var attributes = tableType
                .GetCustomAttributes(typeof(TableAttribute), false)
                .FirstOrDefault();

            return (attributes as TableAttribute).Name;
        }

        /// <summary>
        /// Adds one parameter per Column-attributed property, named exactly as the attribute's
        /// Name, so the command text must use those same names. Properties without the attribute
        /// are not sent. A property whose value is null is added with a null value.
        /// </summary>
        public static void TableToSqlParams<DbEntity>(DbEntity tableData, SQLiteCommand command)
            where DbEntity : new()
        {
            var tableProps = tableData.GetType().GetProperties();

            foreach (var property in tableProps)
            {
                var attribute = property
                    .GetCustomAttributes(typeof(ColumnAttribute), false)
                    .FirstOrDefault();

                if (attribute != null)
                {
                    command.Parameters.AddWithValue(
                        (attribute as ColumnAttribute).Name,
                        property.GetValue(tableData, null)
                        );
                }
            }
        }

        /// <summary>
        /// A null reader yields an empty list. The column map is built once here and shared by
        /// every row, so the attribute scan is not repeated per row.
        /// </summary>
        public static List<To> SQLResultTOList<To>(SQLiteDataReader sqlData, bool ignorePrimaryKey = false)
            where To : new()
        {
            List<To> returnList = new List<To>();
            Dictionary<string, PropertyInfo> tableMapping = getTableMappingInfo(typeof(To));
            while (sqlData != null && sqlData.Read())
            {

                returnList.Add(
                    SQLRowToEntity<To>(sqlData, ignorePrimaryKey, tableMapping)
                    );
            }
            return returnList;
        }
        /// <summary>
        /// Needs no Column attributes: each reader column is matched by exact, case-sensitive name
        /// to a property of To, and the reader is consumed to its end.
        /// </summary>
        public static List<To> SQLResultTOListGeneric<To>(SQLiteDataReader sqlData, bool ignorePrimaryKey = false)
            where To : new()
        {
            List<To> returnList = new List<To>();
            while (sqlData != null && sqlData.Read())
            {
                returnList.Add(
                    SQLRowToEntityGeneric<To>(sqlData, ignorePrimaryKey)
                    );
            }
            return returnList;
        }


        /// <summary>
        /// Picks a typed reader call from a string. It holds "Null" when the cell is DBNull,
        /// otherwise the property's type name, unwrapped from Nullable. For example, an int?
        /// property over a non-null cell gives "Int32" and GetInt32. A type outside the six cases,
        /// such as Int64 or Boolean, matches no case and the property keeps its default.
        /// </summary>
        private static TO SQLRowToEntity<TO>(SQLiteDataReader sqlData, bool ignorePrimaryKey, Dictionary<string, PropertyInfo> mappingInfo)
            where TO : new()
        {
            TO returnObject = new TO();
            for (int i = 0; i < sqlData.FieldCount; i++)
            {
                var columnName = sqlData.GetName(i);
                // Columns with no matching Column attribute on TO are ignored.
                if (mappingInfo.ContainsKey(columnName))
                {
                    var prop = mappingInfo[columnName];
                    var value = "Null";
                    if (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        value = sqlData.IsDBNull(i) ? "Null" : Nullable.GetUnderlyingType(prop.PropertyType).Name;
                    }
                    else
                    {
                        value = sqlData.IsDBNull(i) ? "Null" : prop.PropertyType.Name;

                    }


                    // This test runs after the type name is worked out, and it skips ID whatever
                    // that value is, so ID stays at TO's default.
                    if (ignorePrimaryKey == true)
                    {
                        if (columnName == "ID")
                            continue;
                    }

                    switch (value)
                    {
                        case "Int32":
                            prop.SetValue(returnObject, sqlData.GetInt32(i), null);
                            break;
                        case "Single":
                            prop.SetValue(returnObject, sqlData.GetFloat(i), null);
                            break;
                        case "Double":
                            prop.SetValue(returnObject, sqlData.GetDouble(i), null);
                            break;
                        case "String":
                            prop.SetValue(returnObject, sqlData.GetString(i), null);
                            break;
                        case "DateTime":
                            prop.SetValue(returnObject, sqlData.GetDateTime(i), null);
                            break;
                        // Assigns null for a DBNull cell, so the property gets no value from the
                        // row.
                        case "Null":
                            prop.SetValue(returnObject, null, null);
                            break;
                    }
                }

            }

            return returnObject;
        }


        /// <summary>
        /// Each column is tried against every public property by name. The reader calls are wrapped
        /// so that a cell that cannot be read as the property's type skips that property instead of
        /// failing the whole row.
        /// </summary>
        private static TO SQLRowToEntityGeneric<TO>(SQLiteDataReader sqlData, bool ignorePrimaryKey)
            where TO : new()
        {
            TO returnObject = new TO();

            for (int i = 0; i < sqlData.FieldCount; i++)
            {
                var columnName = sqlData.GetName(i);
                // A skipped ID column leaves the property at whatever TO's constructor set.
                if (ignorePrimaryKey == true && columnName == "ID")
                {
                    continue;
                }
                PropertyInfo[] props = returnObject.GetType().GetProperties();
                for (int j = 0; j < props.Count(); j++)
                {
                    PropertyInfo prop = returnObject.GetType().GetProperty(props[j].Name);
                    if (prop.Name == columnName)
                    {
                        var value = "Null";
                        // Uses the declared type name without unwrapping Nullable, so a nullable
                        // property's name is Nullable`1, which matches no case, and that property
                        // is never set here.
                        value = prop.PropertyType.Name;
                        bool error = false;
                        object valueToSet = null;
                        switch (value)
                        {
                            case "Int32":
                                try
                                {
                                    // A NULL cell, or one stored in a form GetInt32 cannot return,
                                    // throws here and is turned into the error flag.
                                    valueToSet = sqlData.GetInt32(i);
                                }
                                catch
                                {
                                    error = true;
                                }
                                break;
                            case "Single":
                                try
                                {
                                    valueToSet = sqlData.GetFloat(i);
                                }
                                catch
                                {
                                    error = true;
                                }
                                break;
                            case "Double":
                                try
                                {
                                    valueToSet = sqlData.GetDouble(i);
                                }
                                catch
                                {
                                    error = true;
                                }
                                break;
                            case "String":
                                try
                                {
                                    valueToSet = sqlData.GetString(i);
                                }
                                catch
                                {
                                    error = true;
                                }
                                break;
                            case "DateTime":
                                try
                                {
                                    valueToSet = sqlData.GetDateTime(i);
                                }
                                catch
                                {
                                    error = true;
                                }
                                break;
                            case "Null":
                                try
                                {
                                    valueToSet = null;
                                }
                                catch
                                {
                                }
                                break;
                        }

                        // On error the property is not written and keeps its prior value, and a
                        // warning naming the property and its type goes to Trace. For example, a
                        // NULL in a DateTime column makes GetDateTime throw and produces "Skipped:
                        // <name> of Type: System.DateTime".
                        if (error == false)
                        {
                            prop.SetValue(returnObject, valueToSet, null);
                        }
                        else
                        {
                            Trace.TraceWarning("Skipped: {0} of Type: {1}", prop.Name, prop.PropertyType);
                        }

                    }
                }
            }

            return returnObject;
        }
    }
}
