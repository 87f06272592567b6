// Stands in for Office core (Microsoft.Office.Core): ribbon interfaces, MsoTriState, document properties, custom XML parts.
using System.Collections;

namespace Microsoft.Office.Core
{
	public interface IRibbonExtensibility
	{
		string GetCustomUI(string RibbonID);
	}

	public interface IRibbonUI
	{
		void Invalidate();
	}

	public interface IRibbonControl
	{
		string Id { get; }
	}

	public enum MsoCTPDockPosition
	{
		msoCTPDockPositionLeft = 0,
		msoCTPDockPositionTop = 1,
		msoCTPDockPositionRight = 2,
		msoCTPDockPositionBottom = 3,
		msoCTPDockPositionFloating = 4
	}

	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse = 0,
		msoCTrue = 1,
		msoTriStateMixed = -2,
		msoTriStateToggle = -3
	}

	public enum MsoDocProperties
	{
		/// <summary>
		/// Only the string type is declared, with Office's value 4; Office also has number,
		/// boolean, date and float property types.
		/// </summary>
		msoPropertyTypeString = 4
	}

	public interface DocumentProperties : IEnumerable
	{
		DocumentProperty this[object Index] { get; }
		DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value);
	}

	public interface DocumentProperty
	{
		string Name { get; }
		object Value { get; set; }
		void Delete();
	}

	public enum MsoCustomXMLNodeType
	{
		/// <summary>
		/// Only the element node type, with Office's value 1, is declared here.
		/// </summary>
		msoCustomXMLNodeElement = 1
	}

	public interface CustomXMLParts : IEnumerable
	{
		CustomXMLPart Add(string XML, object SchemaCollection);
		CustomXMLParts SelectByNamespace(string NamespaceURI);
	}

	public interface CustomXMLPart
	{
		CustomXMLPrefixMappings NamespaceManager { get; }
		CustomXMLNode SelectSingleNode(string XPath);
		void AddNode(CustomXMLNode Parent, string Name, string NamespaceURI, CustomXMLNode NextSibling, MsoCustomXMLNodeType NodeType, string NodeValue);
	}

	public interface CustomXMLNode
	{
	}

	public interface CustomXMLPrefixMappings
	{
		void AddNamespace(string Prefix, string NamespaceURI);
		string LookupNamespace(string Prefix);
	}
}
