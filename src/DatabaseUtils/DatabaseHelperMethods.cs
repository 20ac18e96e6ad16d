using System.Data.Common;
using System.Xml;
using CALRIRIX.GeneralFunctionLibrary.Logger;

#pragma warning disable 1587
#region File Summary
//Description:This is a set of methods where all database access is done from. It is the layer to abstract the database access away from the data retrieval code. 
#endregion
#pragma warning restore 1587

namespace CALRIRIX.GeneralFunctionLibrary.DatabaseUtils
{   
    using System;
    using System.Data;
    using System.Data.SQLite;

    public static class DatabaseHelperMethods
    {
        private const string L2_LAUNCHER_CONFIG_FILE = "L2DotNetLauncherConfigFile.xml";

        static readonly Logger.Logger Logger = new Logger.Logger(typeof(DatabaseHelperMethods));
        
        //---------------------------------------------------------------------------------------------------------
        // Returns the path name for where database files are located
        public static String RetrieveDBLocationOverride()
        {
            var pathName = string.Empty;
            try
            {
                //load the Launcher Config File
                var doc = new XmlDocument();
                // The file name is relative, so it is resolved against the process's current
                // working directory.
                doc.Load(L2_LAUNCHER_CONFIG_FILE);

                //parse the xml into the settings node
                var settingsNode = doc.SelectSingleNode("/DotNetLauncher/Settings");
                var dbparameterNode = settingsNode.SelectSingleNode("DBRootDirectory");
                
                // A missing DBRootDirectory node yields an empty string, and any load or parse
                // failure is logged and also returns an empty string.
                pathName = ((dbparameterNode == null) ? (string.Empty) : (dbparameterNode).InnerText);
                // Adds a trailing backslash so callers can append a file name directly; for
                // example "C:\Data" becomes "C:\Data\". An empty path stays empty.
                if (!string.IsNullOrEmpty(pathName) && !pathName.EndsWith("\\"))
                {
                    pathName += "\\";
                }

            }
            catch (Exception e)
            {
                Logger.Error("Error Reading ConfigFile", e);
            }

            return pathName;
        }

        public static DbConnection GetDbConnection(string connectionString)
        {
            return new SQLiteConnection(connectionString);
        }

        public static DbDataAdapter GetDbAdapter(string selectCommand, string connectionString, ITableMapping tableMapping)
        {
            var da = new SQLiteDataAdapter(selectCommand, connectionString);
            da.TableMappings.Add(tableMapping);

            // The builder derives the insert, update and delete commands from the select command.
            // Update and delete commands can only be generated when that select returns a key
            // column.
            var builder = new SQLiteCommandBuilder(da);
            // Passing true names the parameters after the source columns instead of numbering
            // them.
            da.InsertCommand = builder.GetInsertCommand(true);
            da.UpdateCommand = builder.GetUpdateCommand(true);
            da.DeleteCommand = builder.GetDeleteCommand(true);

            return da;
        }
    }   
}
