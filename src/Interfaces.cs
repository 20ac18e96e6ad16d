/*
 * Declares contracts shared by the library: objects that report validation changes, items shown in
 * combo boxes, updates tagged with an UpdateType, and the commands and services a host application
 * offers to launcher plugins. Only declarations appear here, so all behaviour comes from
 * implementers.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.GeneralFunctionLibrary
{
	public interface IValidatable
	{
		/// <summary>
		/// The handler receives the object itself and its new validity, so a listener watching
		/// several objects can tell which one changed.
		/// </summary>
		event GeneralFunctionLibrary.Delegates.TwoParamsDelegate<IValidatable, bool> ValidationChanged;
		bool IsValid{get;}
	}

	/// <summary>
	/// Because this extends IComparable, implementers must supply CompareTo, which is what
	/// Array.Sort and List.Sort use to order these items.
	/// </summary>
	public interface IComboBoxItem : System.IComparable
	{
		string ToString();
		string DisplayName{get;}
		string RawDisplayName{get;}
		string SortKey{get;}
		bool AccountFundingRestrictionsMode{get; set;}
        object objectItem {get;}
        string Key {get;}
	}

	/// <summary>
	/// The members have no explicit values, so they number from zero in order: Tag is 0, Fix is 1,
	/// and TransportUpdate is 12. Inserting or reordering a member renumbers every later one.
	/// </summary>
	public enum UpdateType{
		Tag,
		Fix,
		
		InstrumentDefinition,
		UserDefinition,
		ExchangeDefinition,
		InstrumentDownloadUpdate,
		PostitionUpdate,
		UserDefinition_Web,
		Level1,
		Level2,
		Level2_Depth,
		WebAuthenticationUpdate,
		TransportUpdate,
	}

	public interface IUpdate
	{
		/// <summary>
		/// Merge takes another update and returns a bool, so a caller can tell whether the two
		/// updates were combined.
		/// </summary>
		bool       Merge (IUpdate update);
		IUpdate    Clone ();
		UpdateType TypeID();
		void MakeFinalObject();
		bool SupportFinalObject();
		bool FinalObject();
	}

	public interface IUpdateParams
	{
		/// <summary>
		/// This property is set-only, so plugins receive parameters but the interface offers no way
		/// to read them back.
		/// </summary>
		PluginParameters UpdateParams{set;}
	}

	public interface IL2ApplicationCommands
	{
		bool Action(string strAction, object o);
	}

	public interface IL2GroupingCommands
	{
		void InformOfMovement(Form thePlugin);
		void InformOfMouseUp(Form thePlugin);
		void InternalMoveBegin (UserControl theCtrl, Point thePoint);
		/// <summary>
		/// InternalMoveBegin and InternalMove both take the moved control and a point, so an
		/// implementer can measure a drag from where it began.
		/// </summary>
		void InternalMove (UserControl theCtrl, Point thePoint);
	}

	public interface IL2ApplicationServicesProvider
	{
		IL2ApplicationCommands GetCommands();
		IL2DotNetLauncherPlugin[] GetExecutingPlugins (string componentID);
		IL2DotNetLauncherPlugin CreateComponent (string componentID, string pluginParams);
		bool SetFocusToExistingComponent (string componentID, string dataID);
		void UpdateComponentLaunchDetails (string existingComponentID, string existingDataID, string newLaunchDetails);
		void UpdateMaxInstances (int num, string componentID);
		void ShowConfigScreen();
		void MoveAllFormsToBottomLeft();
		void MoveAllFormsToLeft();
		void RestorePositionsOfAllForms();
		/// <summary>
		/// Callers can check IsInShutdown before creating or focusing components.
		/// </summary>
		bool IsInShutdown { get; }
		object GetVenueifiedInstrument(object instDef, string venueOverride);
        void RegisterPluginDirect(IL2PluginConfig pluginDeets);
        void UnRegisterPluginDirect(IL2PluginConfig pluginDeets);
		void SaveLayout(string name);
		void ApplyLayout(string name);
		string VersionNumber{get;}
		string PatcherLocation{get;}
	}

	//The IL2 elementary interfaces
	//===========================================
	public interface IL2Message
	{
		string ToString();
	}

	public interface IL2Object
	{
		string GetPrimaryKey();
	}

}
