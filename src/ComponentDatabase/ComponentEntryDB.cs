/*
 * Holds the component definitions read from an XML config file, keyed by component ID. The file is
 * read once, when the singleton is first built, and each child of the Components node becomes one
 * ComponentEntry. Running instances live in each entry's Instances collection, and the methods
 * here search, list or clear them across all entries. loadAllAssemblies scans the folder of the
 * executing assembly and loads one named DLL.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Reflection;
using System.Xml;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using System.IO;

namespace CALRIRIX.GeneralFunctionLibrary.ComponentDatabase
{
	using System;
	using System.Collections;

	public class ComponentEntryDB : IEnumerable<ComponentEntry>
	{
		#region Singleton

		/// <summary>
		/// Returns a singleton instance of this class;
		/// </summary>
		public static ComponentEntryDB Instance {
			get {
				lock(SingletonPadlock) {
					if( m_instance == null ) {
						// The constructor reads the config file, so a read error propagates from
						// here and leaves m_instance null; the next access tries again.
						m_instance = new ComponentEntryDB();
					}
					return m_instance;
				}
			}
		}

		// local    : is the instance of this class.
		private static ComponentEntryDB m_instance;
		// local/RO : is a lock object.
		private static readonly object SingletonPadlock = new object();
		/// <summary>
		/// Set before the folder scan starts, so later calls return at once even if the first scan
		/// failed partway.
		/// </summary>
		private bool m_assembliesLoaded = false;

		#endregion

		#region Declaration Section

		private Dictionary<string, Assembly> m_assemblies = new Dictionary<string, Assembly>();
		/// <summary>
		/// An ID that appears twice in the config makes Add throw, which stops the load.
		/// </summary>
		private readonly Dictionary<string, ComponentEntry> m_theCollection = new Dictionary<string, ComponentEntry>();

		#endregion
		
		#region Constructors
		// Plain Vanilla This is a Singleton Class
		private ComponentEntryDB()
		{
			SetConfigFileName("L2DotNetLauncherConfigFile.xml");
		}
		#endregion

		public ComponentEntry this[string id]
		{
			get
			{
				ComponentEntry result;
				// An unknown id gives null instead of throwing, but a null id still throws from
				// the dictionary.
				if(m_theCollection.TryGetValue(id, out result))
				{
					return result;
				}
				return null;
			}
		}

		public IEnumerator<ComponentEntry> GetEnumerator()
		{
			return m_theCollection.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_theCollection.Values.GetEnumerator();
		}

		/// <summary>
		/// Lazy: entries are read as the caller iterates, one component after another.
		/// </summary>
		public IEnumerable<ExecutingComponentEntry> GetAllExecutingComponents()
		{
			foreach(var pair in m_theCollection)
				foreach(var instance in pair.Value.Instances)
					yield return instance;
		}

		public void ClearAllExecutingComponents()
		{
			// Clearing each collection also disposes each instance's plugin.
			foreach(var pair in m_theCollection)
				pair.Value.Instances.Clear();
		}

		public ExecutingComponentEntry FindExecutingComponent(IL2DotNetLauncherPlugin thePlugin)
		{
			ExecutingComponentEntry foundEntry;
			foreach(var pair in m_theCollection)
			{
				// The plugin is matched by reference, and the first component holding it wins.
				foundEntry = pair.Value.Instances[thePlugin];
				if(foundEntry != null)
					return foundEntry;
			}
			return null;
		}

		private void LoadConfigFile(string theFile)
		{
			XmlDocument theDoc = new XmlDocument();
			// With no resolver, external DTDs and entities in the file are not fetched.
			theDoc.XmlResolver = null;
			theDoc.Load(theFile);

			XmlNode componentsNode = theDoc.SelectSingleNode("/DotNetLauncher/ComponentDB/Components");

			if(componentsNode != null)
			{
				foreach(XmlNode ctNode in componentsNode.ChildNodes)
				{
					ComponentEntry ct = new ComponentEntry(ctNode);
					m_theCollection.Add(ct.ID, ct);
				}
			}
			else
			{
				// The error is only logged, so the database stays empty and construction still
				// succeeds.
				Logger.Logger.Log(LogLevel.Critical, "Config File Was Not In Correct Format.");
			}
		}

		public void loadAllAssemblies()
		{
			if(m_assembliesLoaded) return;
			m_assembliesLoaded = true;

			var location = Assembly.GetExecutingAssembly().Location;
			location = Path.GetDirectoryName(location);
			var di = new DirectoryInfo(location);

			foreach (var fi in di.GetFiles("*.dll"))
			{
				try
				{
					// Every other DLL in the folder is skipped.
					if(fi.Name != "CALRIRIX.TradeBook.dll")
						continue;
					var a = Assembly.LoadFrom(fi.FullName);
					if (a != null)
					{
						// Keyed by full path; a load error is logged at debug level and the scan
						// moves on.
						m_assemblies.Add(fi.FullName, a);
					}
				}
				catch (Exception ex)
				{
					Logger.Logger.LogDebug(
						"General Exception In ComponentEntryDB",
						ex);
				}
			}
		}

		private void SetConfigFileName(string theFileName)
		{
			if(theFileName == null)
				throw new ArgumentNullException("File name can't be null.");
			if(theFileName.Length == 0)
				throw new ArgumentOutOfRangeException(
					"File name must point to a valid file.");

			LoadConfigFile(theFileName);
		}
	}
}
