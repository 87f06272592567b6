// Stands in for the Visio interop types (Microsoft.Office.Interop.Visio) that the add-in calls.
namespace Microsoft.Office.Interop.Visio
{
	public interface Application
	{
		Document ActiveDocument { get; }
	}

	public interface Document
	{
		string Name { get; }
		string FullName { get; }
		short SaveAs(string FileName);
	}
}
