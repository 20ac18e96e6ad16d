namespace CALRIRIX.GeneralFunctionLibrary.ComponentDatabase
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using CALRIRIX.GeneralFunctionLibrary.Launcher;
	using CALRIRIX.GeneralFunctionLibrary.Logger;

	/// <summary>
	/// The running instances of one component; every member takes m_padlock.
	/// </summary>
	public class ExecutingComponentsCollection : IEnumerable<ExecutingComponentEntry>
	{
		private readonly List<ExecutingComponentEntry> m_Components;
		private readonly ComponentEntry m_ParentComponent;
		private object m_padlock = new object();

		internal ExecutingComponentsCollection(ComponentEntry parent)
		{
			m_Components = new List<ExecutingComponentEntry>();
			m_ParentComponent = parent;
		}

		public ExecutingComponentEntry Add(string componentLaunchTokens,
										   IL2DotNetLauncherPlugin windowHandle)
		{
			lock(m_padlock)
			{
				// Returns null when the parent component allows no more instances.
				if( ! m_ParentComponent.CanAddInstance )
					return null;

				ExecutingComponentEntry entry =
					new ExecutingComponentEntry(m_ParentComponent.ID,
												componentLaunchTokens,
												windowHandle);
				m_Components.Add(entry);
				return entry;
			}
		}

		/// <summary>
		/// Remove an ExecutingComponentEntry from this collection
		/// </summary>
		/// <param name="theEntry"></param>
		/// <returns></returns>
		public bool Remove(ExecutingComponentEntry theEntry)
		{
			lock(m_padlock)
			{
				if( !m_Components.Contains(theEntry) )
					return false;
			}
			// Disposal runs outside the lock because it may block up to a second waiting for the
			// UI thread; another thread can remove the entry in between, in which case the final
			// Remove returns false.
			DisposePlugin(theEntry.Handle);
			lock(m_padlock)
			{
				return m_Components.Remove(theEntry);
			}
		}

		/// <summary>
		/// Clear the entire collection of ExecutingComponentEntry instances.
		/// </summary>
		public void Clear()
		{
			lock(m_padlock)
			{
				if ( m_Components.Count > 0)
				{
					foreach (var iter in m_Components)
					{
						// Here disposal happens while the lock is held, so other callers wait for
						// every plugin to finish.
						DisposePlugin(iter.Handle);
					}
					m_Components.Clear();
				}
			}
		}


		/// <summary>
		/// Polls a form until it's been fully disposed or the specified timeout
		/// period expires.
		/// </summary>
		/// <param name="form">The form to poll</param>
		/// <param name="timeout">The timeout limit</param>
		/// <returns>Whether the form was successfully disposed</returns>
		private bool PollUntilDisposed(Form form, TimeSpan timeout)
		{
			Stopwatch stopwatch = Stopwatch.StartNew();

			while (!form.IsDisposed)
			{
				// Polls every 100 ms, so the real wait can overrun the timeout by up to one
				// interval.
				System.Threading.Thread.Sleep(100);
				if (stopwatch.Elapsed > timeout)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Disposes the specified plugin and its underlying control (if needed).
		/// </summary>
		/// <param name="thePlugin">The component to dispose</param>
		private void DisposePlugin(IL2DotNetLauncherPlugin thePlugin) 
		{
			try
			{
				Form formHandle = thePlugin as Form;
				// A form owned by another thread must be disposed on its own UI thread;
				// BeginInvoke queues that, and this method then waits up to one second.
				if (formHandle != null && formHandle.IsHandleCreated &&
					formHandle.InvokeRequired)
				{
					formHandle.BeginInvoke((MethodInvoker) formHandle.Dispose);
					if (!PollUntilDisposed(formHandle, TimeSpan.FromSeconds(1)))
					{
						Logger.Log(LogLevel.Error, "The form " + formHandle +
						                            " was not disposed in time");
					}
				}
				else
				{
					IDisposable disposablePlugin = thePlugin as IDisposable;
					if (disposablePlugin != null)
						disposablePlugin.Dispose();
				}
			}
			catch (Exception ex)
			{
				// Any disposal error is logged with the component ID and never thrown.
				Logger.Log(LogLevel.Error, "Error disposing ExecutingComponentEntry of type "
				                            + m_ParentComponent.ID, ex);
			}
		}

		public ExecutingComponentEntry this[string dataID]
		{
			get
			{
				lock(m_padlock)
				{
					foreach(var entry in m_Components)
					{
						// The first match wins; two instances with the same DataID cannot both be
						// found this way.
						if( entry.Handle.DataID == dataID )
							return entry;
					}
				}
				return null;
			}
		}

		public ExecutingComponentEntry this[IL2DotNetLauncherPlugin thePlugin]
		{
			get
			{
				lock(m_padlock)
				{
					foreach(var entry in m_Components) {
						if( entry.Handle == thePlugin )
							return entry;
					}
				}
				return null;
			}
		}

		public int Count
		{
			get
			{
				lock(m_padlock) {
					return m_Components.Count;
				}
			}
		}

		public IEnumerator<ExecutingComponentEntry> GetEnumerator()
		{
			lock(m_padlock) {
				// The walk runs over a copy taken under the lock, so changes made during it are
				// not seen and do not make it throw.
				return new List<ExecutingComponentEntry>(m_Components).GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			lock(m_padlock) {
				return new List<ExecutingComponentEntry>(m_Components).GetEnumerator();
			}
		}
	}
}
