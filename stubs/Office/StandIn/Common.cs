// Stands in for the Office host's shared objects: file-backed documents, the ribbon's control/UI objects, custom document properties and custom XML parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Office.Core;

namespace Microsoft.Office.StandIn
{
	internal static class HResults
	{
		public const int E_FAIL = -2147467259;
		public const int E_NOTIMPL = -2147467263;
		/// <summary>"Invalid procedure call or argument".</summary>
		public const int InvalidArgument = -2146828283;
		/// <summary>"Object has been deleted".</summary>
		public const int ObjectDeleted = -2146822347;
	}

	/// <summary>The control a ribbon callback receives.</summary>
	public class RibbonControl : IRibbonControl
	{
		public RibbonControl(string id)
		{
			Id = id;
		}

		public string Id { get; private set; }
	}

	/// <summary>The ribbon handed to the add-in's onLoad callback; counts the redraw requests.</summary>
	public class RibbonUI : IRibbonUI
	{
		public int InvalidateCount { get; private set; }

		/// <summary>
		/// Only counts the call; Office would instead query every callback again.
		/// </summary>
		public void Invalidate()
		{
			InvalidateCount++;
		}
	}

	/// <summary>An open document whose contents are the bytes of a file on disk.</summary>
	public abstract class FileBackedDocument
	{
		private string path;

		protected FileBackedDocument(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");
			path = Path.GetFullPath(path);
			if (!File.Exists(path))
				throw new FileNotFoundException("Document not found", path);
			this.path = path;
		}

		public string Name
		{
			get { return Path.GetFileName(path); }
		}

		/// <summary>The backing file.</summary>
		public string FullName
		{
			get { return path; }
		}

		/// <summary>Writes the document's bytes to target; the document stays bound to its file.</summary>
		protected void CopyTo(string target)
		{
			// Copies the file as it stands on disk, so changes held only in memory are not
			// written, unlike Office, which saves the open document's current state.
			if (string.IsNullOrEmpty(target))
				throw new COMException("File name is empty", HResults.InvalidArgument);
			target = Path.GetFullPath(target);
			if (!string.Equals(path, target, StringComparison.Ordinal))
				File.Copy(path, target, true);
		}

		/// <summary>Writes the document's bytes to target and binds the document to that file.</summary>
		protected void SaveTo(string target)
		{
			CopyTo(target);
			path = Path.GetFullPath(target);
		}

		protected string Extension
		{
			get { return Path.GetExtension(path).ToLowerInvariant(); }
		}
	}

	/// <summary>A document's custom properties. Names are matched ignoring case.</summary>
	public class DocumentPropertyCollection : DocumentProperties
	{
		private readonly List<DocumentPropertyEntry> properties = new List<DocumentPropertyEntry>();

		/// <summary>By name.</summary>
		public DocumentProperty this[object Index]
		{
			// Only a name is looked up here; an integer index, which Office also accepts, throws.
			get
			{
				DocumentPropertyEntry found = properties.FirstOrDefault(x => string.Equals(x.Name, Index as string, StringComparison.OrdinalIgnoreCase));
				if (found == null)
					throw new COMException("Invalid procedure call or argument", HResults.InvalidArgument);
				return found;
			}
		}

		public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value)
		{
			if (string.IsNullOrEmpty(Name) || LinkToContent
				|| properties.Any(x => string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase)))
				throw new COMException("Invalid procedure call or argument", HResults.InvalidArgument);
			var property = new DocumentPropertyEntry(this, Name, Type is MsoDocProperties ? (MsoDocProperties?)Type : null);
			property.Value = Value;
			properties.Add(property);
			return property;
		}

		internal void Remove(DocumentPropertyEntry property)
		{
			properties.Remove(property);
		}

		public IEnumerator GetEnumerator()
		{
			return properties.ToList().GetEnumerator();
		}
	}

	public class DocumentPropertyEntry : DocumentProperty
	{
		private readonly DocumentPropertyCollection owner;
		private readonly MsoDocProperties? type;
		private object value;

		internal DocumentPropertyEntry(DocumentPropertyCollection owner, string name, MsoDocProperties? type)
		{
			this.owner = owner;
			this.type = type;
			Name = name;
		}

		public string Name { get; private set; }

		public object Value
		{
			get { return value; }
			// Only string-typed properties convert the value here; Office also coerces values for
			// number, date and boolean properties.
			set { this.value = type == MsoDocProperties.msoPropertyTypeString ? Convert.ToString(value) : value; }
		}

		public void Delete()
		{
			owner.Remove(this);
		}
	}

	/// <summary>A document's custom XML parts; a namespace selection is a snapshot of the matching parts.</summary>
	public class CustomXmlPartCollection : CustomXMLParts
	{
		private readonly List<CustomXmlPartEntry> parts;
		private readonly CustomXmlPartCollection owner;

		public CustomXmlPartCollection()
		{
			parts = new List<CustomXmlPartEntry>();
			owner = this;
		}

		private CustomXmlPartCollection(CustomXmlPartCollection owner, IEnumerable<CustomXmlPartEntry> selection)
		{
			this.owner = owner;
			parts = selection.ToList();
		}

		public CustomXMLPart Add(string XML, object SchemaCollection)
		{
			var part = new CustomXmlPartEntry(XML);
			owner.parts.Add(part);
			return part;
		}

		public CustomXMLParts SelectByNamespace(string NamespaceURI)
		{
			return new CustomXmlPartCollection(owner, owner.parts.Where(x => x.RootNamespace == NamespaceURI));
		}

		public IEnumerator GetEnumerator()
		{
			return parts.ToList().GetEnumerator();
		}
	}

	public class CustomXmlPartEntry : CustomXMLPart
	{
		private readonly XmlDocument document = new XmlDocument();
		private readonly PrefixMappings namespaceManager;

		internal CustomXmlPartEntry(string xml)
		{
			try
			{
				document.XmlResolver = null;
				if (!string.IsNullOrEmpty(xml))
					document.LoadXml(xml);
			}
			catch (XmlException ex)
			{
				throw new COMException(ex.Message, HResults.E_FAIL);
			}
			namespaceManager = new PrefixMappings(document.NameTable);
		}

		public string XML
		{
			get { return document.OuterXml; }
		}

		public CustomXMLPrefixMappings NamespaceManager
		{
			get { return namespaceManager; }
		}

		internal string RootNamespace
		{
			get { return document.DocumentElement == null ? null : document.DocumentElement.NamespaceURI; }
		}

		internal XmlDocument Document
		{
			get { return document; }
		}

		internal XmlNamespaceManager CreateNamespaceManager()
		{
			return namespaceManager.Copy(document.NameTable);
		}

		public CustomXMLNode SelectSingleNode(string XPath)
		{
			try
			{
				var node = document.SelectSingleNode(XPath, namespaceManager.Manager);
				return node == null ? null : new CustomXmlNodeEntry(this, node);
			}
			catch (XPathException ex)
			{
				throw new COMException(ex.Message, HResults.E_FAIL);
			}
		}

		/// <summary>
		/// NodeType is ignored and an element is always added, whereas Office also adds attributes,
		/// text and other node kinds.
		/// </summary>
		public void AddNode(CustomXMLNode Parent, string Name, string NamespaceURI, CustomXMLNode NextSibling, MsoCustomXMLNodeType NodeType, string NodeValue)
		{
			var parent = Parent as CustomXmlNodeEntry;
			var next = NextSibling as CustomXmlNodeEntry;
			if (parent == null || parent.Part != this || (next != null && next.Node.ParentNode != parent.Node))
				throw new COMException("Invalid procedure call or argument", HResults.InvalidArgument);
			XmlElement element;
			try
			{
				element = document.CreateElement(Name, NamespaceURI ?? string.Empty);
			}
			catch (XmlException ex)
			{
				throw new COMException(ex.Message, HResults.E_FAIL);
			}
			if (!string.IsNullOrEmpty(NodeValue))
				element.InnerText = NodeValue;
			if (next != null)
				parent.Node.InsertBefore(element, next.Node);
			else
				parent.Node.AppendChild(element);
		}
	}

	public class CustomXmlNodeEntry : CustomXMLNode
	{
		internal CustomXmlNodeEntry(CustomXmlPartEntry part, XmlNode node)
		{
			Part = part;
			Node = node;
		}

		internal CustomXmlPartEntry Part { get; private set; }
		internal XmlNode Node { get; private set; }
	}

	internal class PrefixMappings : CustomXMLPrefixMappings
	{
		private readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

		public PrefixMappings(XmlNameTable nameTable)
		{
			Manager = new XmlNamespaceManager(nameTable);
		}

		public XmlNamespaceManager Manager { get; private set; }

		public void AddNamespace(string Prefix, string NamespaceURI)
		{
			Manager.AddNamespace(Prefix, NamespaceURI);
			mappings[Prefix] = NamespaceURI;
		}

		public string LookupNamespace(string Prefix)
		{
			string uri;
			return mappings.TryGetValue(Prefix, out uri) ? uri : string.Empty;
		}

		public XmlNamespaceManager Copy(XmlNameTable nameTable)
		{
			var copy = new XmlNamespaceManager(nameTable);
			foreach (var mapping in mappings)
				copy.AddNamespace(mapping.Key, mapping.Value);
			return copy;
		}
	}
}
