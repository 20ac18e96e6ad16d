/*
 * Records one running instance of a component: its type ID, its launch tokens, which can be
 * replaced later, and the plugin object, which the owning collection matches by reference and
 * disposes on removal.
 */
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.GeneralFunctionLibrary.ComponentDatabase
{
	public class ExecutingComponentEntry
	{
		private string m_componentLaunchDetails;
		private readonly IL2DotNetLauncherPlugin m_componentHandle;
		private readonly string m_componentType =  "";

		public ExecutingComponentEntry(string componentType,
									   string componentLaunchTokens,
									   IL2DotNetLauncherPlugin windowHandle)
		{
			m_componentType = componentType;
			m_componentLaunchDetails = componentLaunchTokens;
			m_componentHandle = windowHandle;
		}

		public string Type				{ get { return m_componentType; } }
		public IL2DotNetLauncherPlugin Handle		{ get { return m_componentHandle; } }
		public string LaunchDetails
		{
			get { return m_componentLaunchDetails; }
			set { m_componentLaunchDetails = value; }
		}
	}
}
