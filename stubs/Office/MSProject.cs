// Stands in for the MS Project interop types (Microsoft.Office.Interop.MSProject) that the add-in calls.
namespace Microsoft.Office.Interop.MSProject
{
	public interface _MSProject
	{
		Projects Projects { get; }
		Project ActiveProject { get; }
	}

	public delegate void _EProjectApp2_PaneActivateEventHandler();
	public delegate void _EProjectApp2_ProjectBeforeCloseEventHandler(Project pj, ref bool Cancel);
	public delegate void _EProjectApp2_NewProjectEventHandler(Project pj);

	public interface _EProjectApp2_Event
	{
		event _EProjectApp2_PaneActivateEventHandler PaneActivate;
		event _EProjectApp2_ProjectBeforeCloseEventHandler ProjectBeforeClose;
		event _EProjectApp2_NewProjectEventHandler NewProject;
	}

	public interface Application : _MSProject, _EProjectApp2_Event
	{
	}

	public interface Projects
	{
		int Count { get; }
	}

	public interface Project
	{
		string Name { get; }
		string FullName { get; }
		void SaveAs(string Name, PjFileFormat Format, object Backup, object ReadOnly, object TaskInformation, object Filtered, object Table, object UserID, object DatabasePassWord, object FormatID, object Map, object ClearBaseline, object ClearActuals, object ClearResourceRates, object ClearFixedCosts);
	}

	/// <summary>
	/// Only pjMPP is declared, with Project's value 0; the other save formats are left out.
	/// </summary>
	public enum PjFileFormat
	{
		pjMPP = 0
	}
}
