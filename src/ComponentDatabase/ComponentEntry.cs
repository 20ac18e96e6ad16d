using System;
using System.IO;
using System.Reflection;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using System.Xml;

using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary.ComponentDatabase
{
	/// <summary>
	/// This Class holds the information about an a CALRIRIX component as stored in the config.xml file.
	/// </summary>
	public class ComponentEntry
	{
		// vars to store OriginalMaxInstances
		private int m_originalMaxInstances;
		public int OriginalMaxInstances
		{
			get { return this.m_originalMaxInstances; }
			set { this.m_originalMaxInstances = value; }
		}
		
		#region Members
		private string m_ID = string.Empty;
		private string m_TypeName = string.Empty;
		private string m_AssemblyPath = string.Empty;
		public static bool IsLdap { get; set; }
		private string m_ConfigTab = string.Empty;
		private readonly ExecutingComponentsCollection m_ExecutingComponents;
		private readonly string m_AdditionalParameters = string.Empty;
		private readonly string m_PassParamsToExisting = "FALSE";
		private Assembly m_Assembly;
		private int m_MaxInstances;
		private bool m_bHasInstanceLimit = false;
		private readonly bool m_hasInstrumentAsParameters = false;
		private readonly bool m_isSingleton = false;
		#endregion

		#region Constructors
		
		/// <summary>
		/// This Constructor creates the ComponentEntry object according to the XML entry.
		/// </summary>
		/// <param name="theConfigEntry">The XML entry describing the L2DotNet component.</param>
		public ComponentEntry(XmlNode theConfigEntry)
		{
			// The indexer returns null for a missing child element, so a missing ID, TYPE,
			// ASSEMBLY, PARAMETERS or MAXIMUMINSTANCES element throws NullReferenceException.
			ID = theConfigEntry["ID"].InnerText;
			TypeName = theConfigEntry["TYPE"].InnerText;
			
			
			// Optional elements are checked with SelectSingleNode first, so when they are absent
			// the field keeps its default.
			if(theConfigEntry.SelectSingleNode("CONFIGTABTYPE") != null)
			{
				ConfigTab = theConfigEntry["CONFIGTABTYPE"].InnerText;
			}
			AssemblyName = theConfigEntry["ASSEMBLY"].InnerText;
			m_AdditionalParameters = theConfigEntry["PARAMETERS"].InnerText;

			if(theConfigEntry.SelectSingleNode("PASS_PARAMS_TO_EXISTING") != null)
			{
				m_PassParamsToExisting = theConfigEntry["PASS_PARAMS_TO_EXISTING"].InnerText;
			}
			
			string sMaxInstances = theConfigEntry["MAXIMUMINSTANCES"].InnerText;
			if(sMaxInstances == null) throw new ArgumentNullException("MAXNUMINSTANCES can not be null.");
			// An empty MAXIMUMINSTANCES leaves no instance limit. Any value that is set, including
			// 0, turns the limit on through the MaxInstances setter.
			if(sMaxInstances.Length > 0)
			{
				int maxInstances = 0;
				if(int.TryParse(sMaxInstances, out maxInstances))
				    MaxInstances = maxInstances;
				else
					MaxInstances = -1;

				OriginalMaxInstances = this.MaxInstances;
			}

			if(theConfigEntry.SelectSingleNode("HAS_INSTRUMENT_AS_PARAMETERS") != null)
			{
				// The result is ignored, so text that is not "true" or "false" leaves the flag
				// false.
				bool.TryParse(theConfigEntry["HAS_INSTRUMENT_AS_PARAMETERS"].InnerText, out m_hasInstrumentAsParameters);
			}

			if(theConfigEntry.SelectSingleNode("IS_SINGLETON") != null)
			{
				bool.TryParse(theConfigEntry["IS_SINGLETON"].InnerText, out m_isSingleton);
			}

			// Created last so that the collection is given a fully set up entry.
			m_ExecutingComponents = new ExecutingComponentsCollection(this);
		}

		/// <summary>
		/// Loads the plugin assembly.
		/// </summary>
		public void loadAssembly()
		{
			try
			{
				// LoadFile takes an absolute path, so the relative config path is turned into a
				// full one first.
				m_Assembly = Assembly.LoadFile(FullPathToAssembly);
			}
			catch(Exception exception)
			{
				// A failure is only logged; m_Assembly stays null and createPlugin returns null.
				Logger.Logger.Log(LogLevel.Critical, String.Format("Cannot load assembly for {0}", this.m_TypeName), exception);
			}
		}
		#endregion
		#region Properties
		
		/// <summary>
		/// This is the ID of the component as defined in the config.xml entry.
		/// </summary>
		public string ID
		{
			get
			{
				return m_ID;
			}
			private set
			{
				if(value == null) throw new System.ArgumentNullException("ID can not be null.");
				if(value.Length == 0) throw new System.ArgumentOutOfRangeException("ID can not be an empty string.");
				m_ID = value;
			}
		}
		
		/// <summary>
		/// The fully qualified type of the component.
		/// </summary>
		public string TypeName
		{
			get
			{
				return m_TypeName;
			}
			private set
			{
				if(value == null) throw new System.ArgumentNullException("Type can not be null.");
				if(value.Length == 0) throw new System.ArgumentOutOfRangeException("Type can not be an empty string.");
				m_TypeName = value;
			}
		}
		
		/// <summary>
		/// The path to the component.
		/// </summary>
		public string AssemblyName
		{
			get
			{
				return m_AssemblyPath;
			}
			private set
			{
				if(value == null) throw new System.ArgumentNullException("Assembly path can not be null.");
				if(value.Length == 0) throw new System.ArgumentOutOfRangeException("Assembly path can not be an empty string.");
				m_AssemblyPath = value;
			}
		}

		/// <summary>
		/// Component type for extra config tab.
		/// </summary>
		public string ConfigTab
		{
			get
			{
				return m_ConfigTab;
			}
			private set
			{
				if(value == null) throw new System.ArgumentNullException("ConfigTab can not be null.");
				m_ConfigTab = value;
			}
		}

		/// <summary>
		/// The full path to the plugin assembly.
		/// </summary>
		public string FullPathToAssembly
		{
			get
			{
				// A relative path is resolved against the process's current directory when read,
				// not when the config was loaded.
				return Path.GetFullPath(AssemblyName);
			}
		}

		/// <summary>
		/// The plugin assembly.
		/// </summary>
		public Assembly Assembly
		{
			get
			{
				// Loads on first access. If loading failed, the next access tries again.
				if(m_Assembly == null) loadAssembly();
				return m_Assembly;
			}
		}

		/// <summary>
		/// Creates an plugin instance of the component.
		/// </summary>
        public IL2DotNetLauncherPlugin createPlugin()
        {
            // Load Chrome when the tests are opening in the browser, instead of old IEControl
            object o = null;
            
            // Unless IsLdap is set, the IEForm entry is replaced with ChromiumControl from the
            // same assembly.
            if(m_TypeName == "CALRIRIX.IECtrl.IEForm" && !IsLdap)
            {
                // ignoreCase is true; null is returned if the type is not found.
                o = Assembly?.CreateInstance("CALRIRIX.IECtrl.ChromiumControl", true, BindingFlags.Default, null, null, null, null);
            }
            else
            {
                o = Assembly?.CreateInstance(m_TypeName, true, BindingFlags.Default, null, null, null, null);
            }

            // Returns null if the assembly did not load or the created object does not implement
            // IL2DotNetLauncherPlugin.
            return o as IL2DotNetLauncherPlugin;
        }
        
        
        /// <summary>
        /// Creates an plugin instance of the component passing in a control
        /// </summary>
        public IL2DotNetLauncherPlugin createPlugin(UserControl theCtrl)
		{
			theCtrl.Top = 1;
			theCtrl.Left = 1;

			// The plugin type needs a public constructor that takes the control as its only
			// argument.
			object o = Assembly?.CreateInstance(m_TypeName, true, BindingFlags.Default, null, new object[]{theCtrl}, null, null);
			return o as IL2DotNetLauncherPlugin;
		}
		
		public ExecutingComponentsCollection Instances
		{
			get
			{
				return m_ExecutingComponents;
			}
		}

		public bool CanAddInstance
		{
			get
			{
				// A limit of 0 blocks every instance; without a limit there is no cap.
				return (!m_bHasInstanceLimit || Instances.Count < m_MaxInstances);
			}
		}
		
		public int MaxInstances
		{
			get 
			{
                return m_MaxInstances;
            }
			set
			{
				if(value < 0) throw new ArgumentOutOfRangeException("MAXNUMINSTANCES must be empty, zero or greater than zero.");
				m_MaxInstances = value;
				// Setting any value, including 0, turns the limit on; there is no way to turn it
				// off again.
				m_bHasInstanceLimit = true;
			}
		}

		public bool HasInstanceLimit
		{
			get
			{
				return m_bHasInstanceLimit;
			}
		}

		public string AdditionalParameters
		{
			get
			{
				return m_AdditionalParameters;
			}
		}

		public string PassParamsToExisting
		{
			get
			{
				return m_PassParamsToExisting;
			}
		}

		public bool HasInstrumentAsParameters
		{
			get
			{
				return m_hasInstrumentAsParameters;
			}
		}

		public bool IsSingleton
		{
			get
			{
				return m_isSingleton;
			}
		}
		#endregion
	}
}
