/*
 * Interprets a Field entity's XML Property text to tell whether it carries a relation validator
 * and to expand its field mappings into separate Field objects. The XML is parsed on first use and
 * cached, so later changes to Property are not seen by this instance. Malformed XML makes the
 * first property access throw from LoadXml.
 */
using System;
using AlvaFen.Database.EntityModel;
using System.Xml;
using System.Collections.Generic;

namespace AlvaFen.Utils
{
    public class FieldInfo
    {
        protected Field _field;
        protected XmlDocument xmlPoperties
        {
            get
            {
                if (_xmlProp == null) {
                    _xmlProp = new XmlDocument();
                    _xmlProp.LoadXml(this._field.Property);
                }

                return _xmlProp;
            }
            private set
            {
                 _xmlProp= value;
            }
        }
        private XmlDocument _xmlProp= null;

        public FieldInfo(Field field)
        {
            this._field = field;
        }

        public bool IsRelation {
            get{
                XmlNode n = xmlPoperties.SelectSingleNode("/FIELD_PROPERTY/VALIDATORS/RELATION");

                // A RELATION element that is present but empty or whitespace counts as no
                // relation.
                return (n != null && !string.IsNullOrWhiteSpace(n.InnerText));
            }
        }

        /// <summary>
        /// Each read builds a new list with fresh random IDs, so two reads never return matching
        /// IDs.
        /// </summary>
        public List<Field> MappedFields {
            get{
                var mappedFields = new List<Field>();
                var nodes = xmlPoperties.SelectNodes("/FIELD_PROPERTY/FIELD_MAPPING/*");

                foreach(XmlNode node in nodes)
                {
                    
                    var n = new XmlDocument();
                    // Wraps the mapping's inner XML in a FIELD_PROPERTY root so the new field's
                    // Property has the same layout as the source. For example, a mapping with
                    // inner XML <Code>col1</Code> yields a Field named "Code" with ColumnName
                    // "col1".
                    n.LoadXml(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><FIELD_PROPERTY>{0}</FIELD_PROPERTY>",node.InnerXml));

                    
                    // The name and column come only from the mapping's first child; the entity,
                    // table, language, deletion and type settings are copied from the owning
                    // field.
                    mappedFields.Add(
                    new Field { ID = Guid.NewGuid().ToString(), ApInAme=node.FirstChild.Name, Name= node.FirstChild.Name,
                        ColumnName = node.FirstChild.InnerText, EntityName=this._field.EntityName,IsDeleted=this._field.IsDeleted,
                        UseLang=this._field.UseLang, TableName=this._field.TableName,SysTeMType=this._field.SysTeMType,
                        Property=n.OuterXml
                    }
                    );
                }

                return mappedFields;
            }
        }
    }
}
