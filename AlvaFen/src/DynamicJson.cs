/*
 * Parses a JSON string into a dynamic object graph whose JSON objects can be read with member
 * syntax. Parse registers a converter for type object with JavaScriptSerializer, and the
 * serializer hands each JSON object to it as a dictionary. The converter copies that dictionary
 * into an ExpandoObject. It recurses into nested dictionaries and non-empty lists, so objects
 * inside arrays become expandos too.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Dynamic;
using System.Web.Script.Serialization;

public static class DynamicJson {
    public static dynamic Parse(string json) {
        var jsSerializer = new JavaScriptSerializer();
        jsSerializer.RegisterConverters(new[] { new DynamicJsonConverter() });

        dynamic result = jsSerializer.Deserialize(json, typeof(object));

        return result;
    }
    private class DynamicJsonConverter : JavaScriptConverter {
        public override IEnumerable<Type> SupportedTypes => new ReadOnlyCollection<Type>(new List<Type>(new[] { typeof(object) }));

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer) {
            if (dictionary == null) throw new ArgumentNullException("dictionary");

            var result = ToExpando(dictionary);

            // Any requested type other than object gets null, even though the expando has already
            // been built.
            return type == typeof(object) ? result : null;
        }

        /// <summary>
        /// Copies every key in order into a new ExpandoObject. For example, {"a":{"b":1},"c":[]}
        /// yields an expando where a.b is 1 and c is the original empty ArrayList.
        /// </summary>
        static ExpandoObject ToExpando(IDictionary<string, object> dictionary) {
            var expandoObject = new ExpandoObject();
            var expandoDictionary = (IDictionary<string, object>)expandoObject;

            foreach (var item in dictionary) {
                if (item.Value is IDictionary<string, object>) {
                    expandoDictionary.Add(item.Key, ToExpando((IDictionary<string, object>)item.Value));
                } else {
                    var list = item.Value as ArrayList;
                    // Empty lists and all scalar values, null included, are stored as they are;
                    // only non-empty lists are rebuilt.
                    if ((list != null) && (list.Count > 0)) {
                        expandoDictionary.Add(item.Key, ToExpando(list));
                    } else {
                        expandoDictionary.Add(item.Key, item.Value);
                    }
                }

            }
            return expandoObject;
        }

        /// <summary>
        /// Returns a new ArrayList in the same element order, converting nested dictionaries and
        /// non-empty lists the same way as the dictionary overload.
        /// </summary>
        static ArrayList ToExpando(ArrayList obj) {
            var arrayList = new ArrayList();

            foreach (var item in obj) {
                if (item is IDictionary<string, Object>) {
                    arrayList.Add(ToExpando((IDictionary<String, Object>)item));
                } else {
                    var list = item as ArrayList;
                    if ((list != null) && (list.Count > 0)) {
                        arrayList.Add(ToExpando(list));
                    } else {
                        arrayList.Add(item);
                    }
                }
            }

            return arrayList;
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer) {
            throw new NotImplementedException();
        }
    }
}
