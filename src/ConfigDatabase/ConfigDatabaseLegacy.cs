/*
 * Offers the same public operations as ConfigDatabase over the same per-user SQLite file, but
 * routes every call through ConfigDatabaseHelperMethodsLegacy and keeps no cache, so each read
 * goes to the database. Every operation opens its own connection inside its own TransactionScope,
 * lets the helper do the SQL, and completes the scope only when nothing threw. Exceptions raised
 * after the connection opens are logged and replaced by a default result; a failure to open the
 * file reaches the caller. Both classes open the same file, and writes made here do not clear
 * ConfigDatabase's cache.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Transactions;
using CALRIRIX.GeneralFunctionLibrary.Layout;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.GeneralFunctionLibrary.ConfigDatabase
{
    /// <summary>
    /// A lazily built singleton whose constructor fixes the file path and runs the legacy table
    /// drop once per process.
    /// </summary>
    public class ConfigDatabaseLegacy
    {
        /// <summary>
        /// Guards only the first construction in Instance.
        /// </summary>
        private static readonly object _singletonPadlock = new object();
        /// <summary>
        /// Volatile so that the unlocked check in Instance never returns a partly built object.
        /// </summary>
        private static volatile ConfigDatabaseLegacy _instance;
        /// <summary>
        /// Fixed in the constructor from the user account read at that moment; a later change of
        /// account does not move the file.
        /// </summary>
        private string _connectionString;

        #region Constructor

        /// <summary>
        /// InitializeDBConnection must run first, because DropLegacyTables opens a connection from
        /// the string it sets. Exceptions from creating the folder or opening the file leave
        /// _instance null, so the next access tries again.
        /// </summary>
        private ConfigDatabaseLegacy()
        {
            InitializeDBConnection();
            DropLegacyTables();
        }
        /// <summary>
        /// Only errors raised by the helper are caught and logged, at error level; opening the
        /// connection happens outside the try.
        /// </summary>
        private void DropLegacyTables()
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.DropLegacyTables(conn);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogError("Config DB Exception", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Same folder and file name as ConfigDatabase, relative to the process working directory;
        /// the folder has to exist before the file can be opened.
        /// </summary>
        private void InitializeDBConnection()
        {
            // Preparing the database location
            string basePath = ".\\Config\\" + RemoteConfigService.Instance.GetUserAccount();

            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            _connectionString = "Data Source=" + Path.Combine(basePath, "ConfigDB.s3db");

            
        }
        #endregion


        #region Properties

        /// <summary>
        /// Double-checked locking: the outer test avoids the lock after construction, and the inner
        /// one keeps two racing threads from building two instances.
        /// </summary>
        public static ConfigDatabaseLegacy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_singletonPadlock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConfigDatabaseLegacy();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns an open connection that the caller must dispose; each method here calls it
        /// inside its own TransactionScope.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            SQLiteConnection conn = new SQLiteConnection(_connectionString);
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Update first, then insert only if the update reports false; returns true when either
        /// step succeeded and false on an exception. The scope is completed even when the insert
        /// returns false.
        /// </summary>
        public bool ConfigDBSetOption(string nameSpace, string optionName, string optionValue)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                bool success = false;

                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.CreateTable(conn, nameSpace);

                        bool updated = ConfigDatabaseHelperMethodsLegacy.UpdateInToTagValueDB(conn, nameSpace, optionName, optionValue);
                        if (!updated)
                        {
                            success = ConfigDatabaseHelperMethodsLegacy.InsertInToTagValueDB(conn, nameSpace, optionName, optionValue);
                        }
                        else
                        {
                            success = true;
                        }
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// Every call opens a connection and reads the database; the result is null both for a
        /// missing value and on an error.
        /// </summary>
        public string ConfigDBGetOption(string nameSpace, string optionName)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                string optionValue = null;

                using (SQLiteConnection conn = GetConnection())
                {


                    try
                    {
                        optionValue = ConfigDatabaseHelperMethodsLegacy.GetFromTagValueDB(conn, nameSpace, optionName);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    return optionValue;
                }
            }
        }

        /// <summary>
        /// Deletes one option and reports nothing; an exception skips Complete, so the scope does
        /// not commit.
        /// </summary>
        public void ConfigDBRemoveOption(string nameSpace, string optionName)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.RemoveFromTagValueDB(conn, nameSpace, optionName);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every option in one namespace; errors are logged and not returned.
        /// </summary>
        public void ConfigDBRemoveAllOptions(string nameSpace)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.RemoveAllFromTagValueDB(conn, nameSpace);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Names of the options kept in the namespace; an empty list when it has none or the read
        /// fails.
        /// </summary>
        public List<string> ConfigDBGetAllOptions(string nameSpace)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                List<string> optionNames = new List<string>();

                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        optionNames = ConfigDatabaseHelperMethodsLegacy.GetAllOptionsFromDB(conn, nameSpace);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    return optionNames;
                }
            }
        }

        /// <summary>
        /// Names are read fresh on each call; an empty list comes back when the read throws.
        /// </summary>
        public List<string> GetLayoutNames()
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                List<string> layoutNames = new List<string>();

                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        layoutNames = ConfigDatabaseHelperMethodsLegacy.GetNamesOfLayouts(conn);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    return layoutNames;
                }
            }
        }

        /// <summary>
        /// The list lives outside the scope and is returned after the connection and scope are
        /// disposed; an error returns the empty list made here.
        /// </summary>
        public IList<MainUIToolbarData> GetMainUIToolbarLayout(string layoutName)
        {
            IList<MainUIToolbarData> data = new List<MainUIToolbarData>();

            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        data = ConfigDatabaseHelperMethodsLegacy.GetMainUIToolbarLayout(conn, layoutName);

                        transaction.Complete();

                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Saves the toolbar collection in one scope; any exception leaves the scope uncompleted.
        /// </summary>
        public void UpdateMainUIToolbarLayout(string layoutName, ICollection<MainUIToolbarData> toolbars)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.UpdateMainUIToolbarLayout(conn, layoutName, toolbars);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes, then reinserts, in one scope. An empty sequence leaves the layout with no rows;
        /// a null one throws inside the try and is logged.
        /// </summary>
        public void UpdateLayout(string layoutName, IEnumerable<LayoutNode> layoutNodes)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        // Taken before the delete: re-saving the Default layout removes the row
                        // that decides the width/height order.
                        bool isWidthHeightCorrect = ConfigDatabaseHelperMethodsLegacy.IsWidthHeightCorrect(conn);
                        ConfigDatabaseHelperMethodsLegacy.DeleteLayout(conn, layoutName);
                        foreach (LayoutNode layout in layoutNodes)
                        {
                            string windowName = layout.WindowName;
                            // OnTop is kept as 1 or 0.
                            int onTop = layout.OnTop ? 1 : 0;
                            string parameters = layout.Parameters;
                            int left = layout.Bounds.Left;
                            int top = layout.Bounds.Top;
                            int width = layout.Bounds.Width;
                            int height = layout.Bounds.Height;

                            // Every row gets the flag read before the delete, so a single save
                            // never mixes width/height orders.
                            ConfigDatabaseHelperMethodsLegacy.InsertLayoutNode(conn, layoutName, windowName, onTop, parameters, left, top, width, height, isWidthHeightCorrect);

                        }
                        
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list when the layout has no rows or the read fails.
        /// </summary>
        public List<LayoutNode> GetLayoutNodes(string layoutName)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                List<LayoutNode> layouts = new List<LayoutNode>();
                
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        layouts = ConfigDatabaseHelperMethodsLegacy.GetLayoutNodes(conn, layoutName);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    return layouts;
                }

            }

        }

        /// <summary>
        /// Removes one layout's rows, the same call that opens UpdateLayout.
        /// </summary>
        public void DeleteLayout(string layoutName)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.DeleteLayout(conn, layoutName);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                }

            }
        }

        /// <summary>
        /// Removes all layouts; failures are logged only.
        /// </summary>
        public void DeleteAllLayouts()
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethodsLegacy.DeleteAllLayouts(conn);
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                }

            }
        }

        #endregion
    }
}
