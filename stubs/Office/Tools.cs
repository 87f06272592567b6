// Stands in for the VSTO task-pane types (Microsoft.Office.Tools.CustomTaskPaneCollection, CustomTaskPane), kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
	/// <summary>
	/// The task panes of one add-in. A pane added without a window belongs to the window that the
	/// host reports as active at that moment.
	/// </summary>
	public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
	{
		private readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();
		private readonly Func<object> activeWindow;

		public CustomTaskPaneCollection()
			: this(null)
		{
		}

		/// <param name="activeWindow">Gives the host's active window (null when it has none).</param>
		public CustomTaskPaneCollection(Func<object> activeWindow)
		{
			this.activeWindow = activeWindow;
		}

		public int Count
		{
			get { return panes.Count; }
		}

		public CustomTaskPane this[int index]
		{
			get { return panes[index]; }
		}

		public CustomTaskPane Add(UserControl control, string title)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			var pane = new CustomTaskPane(this, control, activeWindow == null ? null : activeWindow());
			panes.Add(pane);
			return pane;
		}

		public bool Remove(CustomTaskPane customTaskPane)
		{
			return panes.Remove(customTaskPane);
		}

		public void RemoveAt(int index)
		{
			panes.RemoveAt(index);
		}

		public void Dispose()
		{
			foreach (var pane in panes.ToArray())
				pane.Dispose();
			panes.Clear();
		}

		public IEnumerator<CustomTaskPane> GetEnumerator()
		{
			return panes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>A task pane: hidden when created; VisibleChanged is raised whenever Visible changes.</summary>
	public class CustomTaskPane : IDisposable
	{
		private readonly CustomTaskPaneCollection owner;
		private readonly UserControl control;
		private readonly object window;
		private bool visible;
		private Microsoft.Office.Core.MsoCTPDockPosition dockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
		private bool disposed;

		internal CustomTaskPane(CustomTaskPaneCollection owner, UserControl control, object window)
		{
			this.owner = owner;
			this.control = control;
			this.window = window;
		}

		public event EventHandler VisibleChanged;

		public UserControl Control
		{
			get { CheckDisposed(); return control; }
		}

		public object Window
		{
			get { CheckDisposed(); return window; }
		}

		public bool Visible
		{
			get { CheckDisposed(); return visible; }
			set
			{
				CheckDisposed();
				if (visible == value)
					return;
				visible = value;
				var handler = VisibleChanged;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}
		}

		public Microsoft.Office.Core.MsoCTPDockPosition DockPosition
		{
			get { CheckDisposed(); return dockPosition; }
			set { CheckDisposed(); dockPosition = value; }
		}

		public int Width
		{
			get { CheckDisposed(); return control.Width; }
			set { CheckDisposed(); control.Width = value; }
		}

		public void Dispose()
		{
			if (disposed)
				return;
			owner.Remove(this);
			disposed = true;
		}

		private void CheckDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException("CustomTaskPane");
		}
	}
}
