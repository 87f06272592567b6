// Stands in for the MS Project application: in-memory projects backed by files.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.MSProject;

namespace Microsoft.Office.StandIn
{
	/// <summary>Project: Open makes the project active and raises PaneActivate.</summary>
	public class ProjectApplication : Microsoft.Office.Interop.MSProject.Application
	{
		private readonly List<OpenProject> projects = new List<OpenProject>();
		private readonly ProjectCount projectCount;
		private OpenProject active;

		public ProjectApplication()
		{
			projectCount = new ProjectCount(projects);
		}

		public event _EProjectApp2_PaneActivateEventHandler PaneActivate;
		public event _EProjectApp2_ProjectBeforeCloseEventHandler ProjectBeforeClose;
		public event _EProjectApp2_NewProjectEventHandler NewProject;

		public Projects Projects
		{
			get { return projectCount; }
		}

		/// <summary>Throws a COMException when no project is open.</summary>
		public Project ActiveProject
		{
			get
			{
				if (active == null)
					throw new COMException("The argument value is not valid.", HResults.E_FAIL);
				return active;
			}
		}

		public OpenProject Open(string path)
		{
			var project = new OpenProject(path);
			projects.Add(project);
			active = project;
			var handler = PaneActivate;
			if (handler != null)
				handler();
			return project;
		}

		private class ProjectCount : Projects
		{
			private readonly List<OpenProject> projects;

			public ProjectCount(List<OpenProject> projects)
			{
				this.projects = projects;
			}

			public int Count
			{
				get { return projects.Count; }
			}
		}
	}

	/// <summary>A project; SaveAs writes its bytes to Name and binds it to that file.</summary>
	public class OpenProject : FileBackedDocument, Project
	{
		internal OpenProject(string path)
			: base(path)
		{
		}

		public void SaveAs(string Name, PjFileFormat Format, object Backup, object ReadOnly, object TaskInformation, object Filtered, object Table, object UserID, object DatabasePassWord, object FormatID, object Map, object ClearBaseline, object ClearActuals, object ClearResourceRates, object ClearFixedCosts)
		{
			SaveTo(Name);
		}
	}
}
