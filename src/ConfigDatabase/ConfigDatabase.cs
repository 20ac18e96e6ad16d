/*
 * Keeps per-user options and window layouts in one SQLite file under the working directory's
 * Config folder, reached through a lazily built singleton. Each public operation opens a fresh
 * connection inside its own TransactionScope, passes that connection to
 * ConfigDatabaseHelperMethods for the SQL, and calls Complete only when the helpers returned
 * without throwing. Option reads go through a dictionary cache that set and remove keep in step,
 * while layout and toolbar calls always go to the database. Exceptions thrown after the connection
 * opens are logged and turned into a default result, but a failure to open the connection reaches
 * the caller.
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
    /// Per-user settings store backed by SQLite, with an in-memory cache in front of option reads.
    /// The cache key joins the namespace and the option name with a '|', which a namespace (an
    /// unquoted table name) cannot hold.
    /// </summary>
    public class ConfigDatabase
    {
        #region Attribute

        /// <summary>
        /// Guards only the first construction in Instance; being private, no outside code can take
        /// the same lock.
        /// </summary>
        private static readonly object _singletonPadlock = new object();

        /// <summary>
        /// Volatile so that a thread seeing a non-null reference in Instance's unlocked first check
        /// also sees the fully constructed object.
        /// </summary>
        private static volatile ConfigDatabase _instance;

        /// <summary>
        /// Set once by InitializeDBConnection in the constructor and reused by every GetConnection
        /// call, so the user account read at that moment fixes the file for the life of the
        /// process.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Every read and write of this dictionary happens under lock(_cache), since the single
        /// instance is shared across threads; a stored null is what GetFromTagValueDB returned and
        /// still counts as a hit.
        /// </summary>
        private Dictionary<string, string> _cache = new Dictionary<string, string>();

        /// <summary>
        /// With nameSpace "Charts" and optionName "Color" the key is "Charts|Color".
        /// </summary>
        private static string CacheKey(string nameSpace, string optionName)
        {
            return nameSpace + "|" + optionName;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeDBConnection must run first, because DropLegacyTables opens a connection from
        /// the string it sets. An exception from creating the folder or opening the file leaves
        /// _instance null, so the next access to Instance tries again.
        /// </summary>
        private ConfigDatabase()
        {
            InitializeDBConnection();
            DropLegacyTables();
        }
        private void DropLegacyTables()
        {
            // GetConnection sits outside the try, so a failure to open the file escapes the
            // constructor; only errors from the helper are caught, and they are logged at error
            // level, unlike the other methods.
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethods.DropLegacyTables(conn);
                        // The cache is cleared only after the helper returned and the scope was
                        // marked complete; a thrown exception leaves the cache untouched.
                        transaction.Complete();
                        //clear cache on every db upgrade
                        lock (_cache)
                        {
                            _cache.Clear();
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogError("Config DB Exception", exc);
                    }
                }
            }
        }
        /// <summary>
        /// The path is relative, so it resolves against the process working directory, for example
        /// .\Config\&lt;account&gt;\ConfigDB.s3db.
        /// </summary>
        private void InitializeDBConnection()
        {

            // Preparing the database location
            string basePath = ".\\Config\\" + RemoteConfigService.Instance.GetUserAccount();

            // CreateDirectory also builds any missing parent such as Config, so a single call
            // covers a first run.
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            // Only the folder is prepared here; the database file itself is left to SQLite to
            // create when the first connection opens.
            _connectionString = "Data Source=" + Path.Combine(basePath, "ConfigDB.s3db");

            //clear cache on every app start
            lock (_cache)
            {
                _cache.Clear();
            }
        }
        #endregion


        #region Properties

        /// <summary>
        /// Double-checked locking: the unlocked test skips the lock once the instance exists, and
        /// the second test inside the lock stops two threads that both saw null from each building
        /// an instance.
        /// </summary>
        public static ConfigDatabase Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_singletonPadlock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConfigDatabase();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns an already opened connection that the caller owns and must dispose, as every
        /// method here does with using; each caller opens it while its own TransactionScope is the
        /// ambient transaction.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            SQLiteConnection conn = new SQLiteConnection(_connectionString);
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Tries UpdateInToTagValueDB first and falls back to InsertInToTagValueDB only when the
        /// update reports false. Returns true when either step succeeded and false when any helper
        /// throws; CreateTable runs on every call, before the update.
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
                        ConfigDatabaseHelperMethods.CreateTable(conn, nameSpace);

                        bool updated = ConfigDatabaseHelperMethods.UpdateInToTagValueDB(conn, nameSpace, optionName, optionValue);
                        if (!updated)
                        {
                            success = ConfigDatabaseHelperMethods.InsertInToTagValueDB(conn, nameSpace, optionName, optionValue);
                        }
                        else
                        {
                            success = true;
                        }
                        //if successful then update the cached value
                        lock (_cache)
                        {
                            // The cache takes the new value only on success, so a failed insert
                            // leaves any earlier cached value, or its absence, in place.
                            if (success)
                                _cache[CacheKey(nameSpace, optionName)] = optionValue;
                        }
                        // Reached whenever no helper threw, so the scope is completed even when
                        // the insert returned false.
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    // Returning inside the usings still disposes the connection and then the
                    // scope.
                    return success;
                }
            }
        }

        /// <summary>
        /// Reads through the cache. A miss reads the database and caches what it found, null
        /// included.
        /// </summary>
        public string ConfigDBGetOption(string nameSpace, string optionName)
        {
            // Built once and used both for the lookup and for storing what the database returns.
            string cacheKey = CacheKey(nameSpace, optionName);

            //First try to get it from cache
            lock (_cache)
            {
                string cachedValue;
                // A hit returns with no database access, even when the cached value is null.
                if (_cache.TryGetValue(cacheKey, out cachedValue))
                {
                    return cachedValue;
                }
            }

            // The cache lock is not held across the database read, so other threads can use the
            // cache while it runs.
            using (TransactionScope transaction = new TransactionScope())
            {
                string optionValue = null;

                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        // If this throws, optionValue stays null and nothing is cached, so the
                        // next get reads the database again.
                        optionValue = ConfigDatabaseHelperMethods.GetFromTagValueDB(conn, nameSpace, optionName);

                        //even if its null add to cache, as soon as it is set it will be updated - this way we can prevent pinging when a value is null
                        lock (_cache)
                        {
                            // A value set while this read ran is newer, so it is kept.
                            if (!_cache.ContainsKey(cacheKey))
                                _cache[cacheKey] = optionValue;
                        }
                        transaction.Complete();
                    }
                    catch (Exception exc)
                    {
                        Logger.Logger.LogDebug("Config DB Exception", exc);
                    }

                    // Null both when the database has no value and when the read failed; the
                    // caller cannot tell the two apart.
                    return optionValue;
                }
            }
        }

        /// <summary>
        /// Deletes one option and returns nothing; an exception is logged, skips Complete and
        /// leaves the cache as it was.
        /// </summary>
        public void ConfigDBRemoveOption(string nameSpace, string optionName)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethods.RemoveFromTagValueDB(conn, nameSpace, optionName);
                        //if successful then clear cache
                        lock (_cache)
                        {
                            // Every key of every namespace is dropped, not only this one, so the
                            // next get of any option reads the database again.
                            _cache.Clear();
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
        /// Removes every option of one namespace and, like ConfigDBRemoveOption, empties the whole
        /// cache on success; errors are logged and not reported to the caller.
        /// </summary>
        public void ConfigDBRemoveAllOptions(string nameSpace)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethods.RemoveAllFromTagValueDB(conn, nameSpace);
                        //if successful then clear cache
                        lock (_cache)
                        {
                            _cache.Clear();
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
        /// Names of the options kept in the namespace; an empty list when it has none or the read
        /// fails. Not cached.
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
                        optionNames = ConfigDatabaseHelperMethods.GetAllOptionsFromDB(conn, nameSpace);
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
        /// Names are read from the database on each call; an exception yields the empty list made
        /// here.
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
                        layoutNames = ConfigDatabaseHelperMethods.GetNamesOfLayouts(conn);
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
        /// The list is declared outside the scope and returned after both usings are disposed, so
        /// on an exception the caller gets the empty list made here.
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
                        data = ConfigDatabaseHelperMethods.GetMainUIToolbarLayout(conn, layoutName);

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
        /// Passes the whole collection to the helper in one scope; an exception skips Complete and
        /// nothing tells the caller.
        /// </summary>
        public void UpdateMainUIToolbarLayout(string layoutName, ICollection<MainUIToolbarData> toolbars)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethods.UpdateMainUIToolbarLayout(conn, layoutName, toolbars);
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
        /// Replaces a layout by deleting its rows, then inserting one row per node, all in one
        /// scope. An empty sequence leaves the layout with no rows; a null one throws inside the
        /// try, is logged, and the scope is not completed.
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
                        bool isWidthHeightCorrect = ConfigDatabaseHelperMethods.IsWidthHeightCorrect(conn);
                        ConfigDatabaseHelperMethods.DeleteLayout(conn, layoutName);
                        foreach (LayoutNode layout in layoutNodes)
                        {
                            string windowName = layout.WindowName;
                            // OnTop is stored as an integer: 1 for true, 0 for false.
                            int onTop = layout.OnTop ? 1 : 0;
                            string parameters = layout.Parameters;
                            int left = layout.Bounds.Left;
                            int top = layout.Bounds.Top;
                            int width = layout.Bounds.Width;
                            int height = layout.Bounds.Height;

                            // Every row gets the flag read before the delete, so all rows from one
                            // save use the same width/height order.
                            ConfigDatabaseHelperMethods.InsertLayoutNode(conn, layoutName, windowName, onTop, parameters, left, top, width, height, isWidthHeightCorrect);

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
        /// Returns an empty list when the layout has no rows or the read throws.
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
                        layouts = ConfigDatabaseHelperMethods.GetLayoutNodes(conn, layoutName);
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
        /// Deletes one layout's rows, the same helper call that starts UpdateLayout; errors are
        /// logged only.
        /// </summary>
        public void DeleteLayout(string layoutName)
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethods.DeleteLayout(conn, layoutName);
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
        /// Removes every layout in one scope; failures are logged, so the caller cannot learn
        /// whether anything was removed.
        /// </summary>
        public void DeleteAllLayouts()
        {
            using (TransactionScope transaction = new TransactionScope())
            {
                using (SQLiteConnection conn = GetConnection())
                {
                    try
                    {
                        ConfigDatabaseHelperMethods.DeleteAllLayouts(conn);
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
