// Stands in for the MS Project application: in-memory projects backed by files (or new, unsaved ones).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.MSProject;

namespace Microsoft.Office.StandIn
{
	/// <summary>
	/// Project: Open and Activate raise PaneActivate; NewProject raises NewProject and then
	/// PaneActivate; Close raises ProjectBeforeClose (which may cancel) and activates the last
	/// remaining project.
	/// </summary>
	public class ProjectApplication : Microsoft.Office.Interop.MSProject.Application
	{
		private readonly List<OpenProject> projects = new List<OpenProject>();
		private readonly ProjectCount projectCount;
		private OpenProject active;
		private _EProjectApp2_NewProjectEventHandler newProject;
		private int newProjects;

		public ProjectApplication()
		{
			projectCount = new ProjectCount(projects);
		}

		public event _EProjectApp2_PaneActivateEventHandler PaneActivate;
		public event _EProjectApp2_ProjectBeforeCloseEventHandler ProjectBeforeClose;

		event _EProjectApp2_NewProjectEventHandler _EProjectApp2_Event.NewProject
		{
			add { newProject += value; }
			remove { newProject -= value; }
		}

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

		public IList<OpenProject> OpenProjects
		{
			get { return projects.AsReadOnly(); }
		}

		public OpenProject Open(string path)
		{
			var project = new OpenProject(path);
			projects.Add(project);
			Activate(project);
			return project;
		}

		/// <summary>A new project named "Project&lt;n&gt;" with no file until it is saved.</summary>
		public OpenProject NewProject()
		{
			var project = new OpenProject("Project" + (++newProjects), true);
			projects.Add(project);
			active = project;
			var handler = newProject;
			if (handler != null)
				handler(project);
			Activate(project);
			return project;
		}

		public void Activate(OpenProject project)
		{
			if (!projects.Contains(project))
				throw new InvalidOperationException("The project is not open.");
			active = project;
			var handler = PaneActivate;
			if (handler != null)
				handler();
		}

		/// <summary>Returns false when a ProjectBeforeClose handler cancels the close.</summary>
		public bool Close(OpenProject project)
		{
			if (!projects.Contains(project))
				throw new InvalidOperationException("The project is not open.");
			bool cancel = false;
			var handler = ProjectBeforeClose;
			if (handler != null)
				handler(project, ref cancel);
			if (cancel)
				return false;
			projects.Remove(project);
			if (active == project)
			{
				active = null;
				if (projects.Count > 0)
					Activate(projects[projects.Count - 1]);
			}
			return true;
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

	/// <summary>A project; SaveAs writes its bytes (none for a new project) to Name and binds it to that file.</summary>
	public class OpenProject : FileBackedDocument, Project
	{
		internal OpenProject(string path)
			: base(path)
		{
		}

		internal OpenProject(string name, bool unsaved)
			: base(name, unsaved)
		{
		}

		public void SaveAs(string Name, PjFileFormat Format, object Backup, object ReadOnly, object TaskInformation, object Filtered, object Table, object UserID, object DatabasePassWord, object FormatID, object Map, object ClearBaseline, object ClearActuals, object ClearResourceRates, object ClearFixedCosts)
		{
			SaveTo(Name);
		}
	}
}
