/*
 * Static helpers over an open SQLite connection that keep three kinds of data: string options in
 * caller-named tables keyed by OptionName, toolbar placement per layout in MainUIToolbarLayouts,
 * and window placement per layout in InternalLayouts. Most layout methods first run CREATE TABLE
 * IF NOT EXISTS, so on a fresh database reads return empty lists instead of failing. Stored Width
 * and Height may be in either order: IsWidthHeightCorrect decides this from the
 * Default/MAIN_WINDOW row, and InsertLayoutNode and GetLayoutNodes both swap the pair when it is
 * false. The option insert and update methods and InsertLayoutNode log an SQLiteException and
 * return false, while the other methods let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Transactions;
using CALRIRIX.GeneralFunctionLibrary.Layout;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary.ConfigDatabase
{
    internal static class ConfigDatabaseHelperMethodsLegacy
    {
        /// <summary>
        /// Removes three tables by fixed name; IF EXISTS lets this run on any database, including
        /// one where some or none of them were ever created.
        /// </summary>
        internal static void DropLegacyTables(SQLiteConnection cnn)
        {
            var legacyTables = new[]
            {
                "InternalLayoutsMetadata",
                "MainUIToolstripLayouts",
                "MainUIToolbarPanelLayouts",
            };
            foreach (string legacyTable in legacyTables)
            {
                using (DbCommand cmd = cnn.CreateCommand())
                {
                    // The square brackets quote the name, so the fixed names go into the SQL text
                    // as identifiers.
                    cmd.CommandText = "DROP TABLE IF EXISTS [" + legacyTable + "]";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The table name goes into the SQL text unquoted, so it must already be a valid SQLite
        /// identifier; the same holds for every method here that takes tableName.
        /// </summary>
        internal static void CreateTable(SQLiteConnection cnn, string tableName)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                // The primary key on OptionName allows only one row per tag, so
                // InsertInToTagValueDB with an existing tag breaks the constraint, and
                // UpdateInToTagValueDB or RemoveFromTagValueDB touches at most one row.
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + tableName + " (OptionName TEXT, Value TEXT, CONSTRAINT PrimKey_OptName PRIMARY KEY (OptionName))";

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns true after a successful insert. A duplicate tag or a missing table raises
        /// SQLiteException, which is logged, and false is returned. Complete is then skipped, so
        /// the scope ends without committing.
        /// </summary>
        internal static bool InsertInToTagValueDB(SQLiteConnection cnn, string tableName, string tag, string value)
        {
            using (TransactionScope tscope = new TransactionScope())
            {
                bool success = true;

                using (DbCommand cmd = cnn.CreateCommand())
                {
                    // The ? placeholders bind by position, not by SourceColumn, so parameters must
                    // be added in the column order OptionName, Value.
                    cmd.CommandText = "INSERT INTO " + tableName + " VALUES(?, ?)";

                    DbParameter paramOptionName = cmd.CreateParameter();
                    paramOptionName.SourceColumn = "OptionName";
                    DbParameter paramValue = cmd.CreateParameter();
                    paramValue.SourceColumn = "Value";

                    cmd.Parameters.Add(paramOptionName);
                    cmd.Parameters.Add(paramValue);

                    paramOptionName.Value = tag;
                    paramValue.Value = value;

                    try
                    {

                        cmd.ExecuteNonQuery();

                        // Complete is reached only when ExecuteNonQuery did not throw.
                        tscope.Complete();
                    }
                    catch (SQLiteException ex)
                    {
                        Logger.Logger.LogError("InsertInToTagValueDB Exception", ex);
                        success = false;
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// Returns true only when a row was changed. A tag that is not in the table gives false
        /// with no error. Unlike the insert, a failure is logged at debug level, and success stays
        /// false.
        /// </summary>
        internal static bool UpdateInToTagValueDB(SQLiteConnection cnn, string tableName, string tag, string value)
        {
            using (TransactionScope tscope = new TransactionScope())
            {
                bool success = false;

                using (DbCommand cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET Value = (?) WHERE OptionName = (?)";

                    DbParameter paramValue = cmd.CreateParameter();
                    paramValue.SourceColumn = "Value";

                    DbParameter paramOptionName = cmd.CreateParameter();
                    paramOptionName.SourceColumn = "OptionName";

                    // The value is added first because its placeholder comes first in the SQL (SET
                    // before WHERE); swapping these two Add calls would write the tag into Value.
                    cmd.Parameters.Add(paramValue);
                    cmd.Parameters.Add(paramOptionName);

                    paramValue.Value = value;
                    paramOptionName.Value = tag;
                    try
                    {
                        int count = cmd.ExecuteNonQuery();
                        // ExecuteNonQuery returns the number of rows changed, which is 0 or 1
                        // under the OptionName key.
                        success = (count > 0);
                        tscope.Complete();
                    }
                    catch (SQLiteException ex)
                    {
                        Logger.Logger.LogDebug("InsertInToTagValueDB Exception", ex);
                    }

                    return success;
                }
            }
        }
        
        /// <summary>
        /// Returns the stored text, or null. ExecuteScalar gives null when no row matches; a NULL
        /// or non-text Value comes back as DBNull or another type, which "as string" also turns
        /// into null. So a missing tag and a NULL value look the same to the caller.
        /// </summary>
        internal static string GetFromTagValueDB(SQLiteConnection cnn, string tableName, string tag)
        {
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT Value From " + tableName + " WHERE OptionName = (?)";

                DbParameter paramOptionName = cmd.CreateParameter();
                paramOptionName.SourceColumn = "OptionName";
                paramOptionName.Value = tag;

                cmd.Parameters.Add(paramOptionName);

                object result = cmd.ExecuteScalar();

                if (null != result)
                {
                    return result as string;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the number of rows deleted: 0 when the tag is absent, at most 1 in a table made
        /// by CreateTable.
        /// </summary>
        internal static int RemoveFromTagValueDB(SQLiteConnection cnn, string tableName, string tag)
        {
            int result;

            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "DELETE From " + tableName + " WHERE OptionName = (?)";

                DbParameter paramOptionName = cmd.CreateParameter();
                paramOptionName.SourceColumn = "OptionName";

                cmd.Parameters.Add(paramOptionName);
                paramOptionName.Value = tag;
                result = cmd.ExecuteNonQuery();
            }
            return result;
        }

        /// <summary>
        /// Drops the whole table rather than deleting its rows. There is no IF EXISTS, so calling
        /// it on a missing table throws. CreateTable must run again before the option methods can
        /// use that name.
        /// </summary>
        internal static int RemoveAllFromTagValueDB(SQLiteConnection cnn, string tableName)
        {
            int result;

            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "DROP Table " + tableName;
                result = cmd.ExecuteNonQuery();
            }
            return result;
        }

        /// <summary>
        /// The composite key (LayoutName, Toolbar) allows one row per toolbar in each layout.
        /// </summary>
        internal static void CreateMainUIToolbarLayoutsTable(SQLiteConnection cnn)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText =
                    @"CREATE TABLE IF NOT EXISTS [MainUIToolbarLayouts] ([LayoutName] TEXT, [Toolbar] TEXT, [Visible] INTEGER, [LocationX] INTEGER, [LocationY] INTEGER, PRIMARY KEY ([LayoutName], [Toolbar]))";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// There is no primary key, so repeated inserts for the same layout and window add
        /// duplicate rows. Callers delete a layout before saving it again. The column order puts
        /// Height before Width, and InsertLayoutNode depends on that order.
        /// </summary>
        internal static void CreateInternalLayoutsTable(SQLiteConnection cnn)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText =
                    @"CREATE TABLE IF NOT EXISTS [InternalLayouts] ([LayoutName] TEXT, [WindowName] TEXT, [TopMost] INTEGER, [Parameters] TEXT, [X] INTEGER, [Y] INTEGER, [Height] INTEGER, [Width] INTEGER)";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// True only when InternalLayouts exists, holds a Default/MAIN_WINDOW row, and that row has
        /// Width greater than Height. A missing table, a missing row, or a square or portrait main
        /// window all give false.
        /// </summary>
        internal static bool IsWidthHeightCorrect(SQLiteConnection cnn)
        {
            using (DbCommand dbCommand = cnn.CreateCommand())
            {
                dbCommand.CommandText =
                        @"SELECT EXISTS (SELECT * FROM [sqlite_master] WHERE [type] = 'table' AND [name] = 'InternalLayouts')";
                // SELECT EXISTS yields 0 or 1, which SQLite returns as a 64-bit integer, hence the
                // cast to long.
                long exists = (long)dbCommand.ExecuteScalar();
                if (exists == 0) return false;
            }

            using (DbCommand dbCommand = cnn.CreateCommand())
            {
                dbCommand.CommandText =
                    @"SELECT [Height], [Width] FROM [InternalLayouts] WHERE [LayoutName] = 'Default' AND [WindowName] = 'MAIN_WINDOW'";
                using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                {
                    // Only the first matching row is read. Example: a stored Height of 1920 and
                    // Width of 1080 gives false, so the readers swap the pair and get width 1920,
                    // height 1080.
                    if(dbDataReader.Read())
                    {
                        int width = Convert.ToInt32(dbDataReader["Width"]);
                        int height = Convert.ToInt32(dbDataReader["Height"]);
                        return (width > height);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Makes sure the table exists, then builds one MainUIToolbarData per stored row of the
        /// layout. An unknown layout name gives an empty list.
        /// </summary>
        internal static IList<MainUIToolbarData> GetMainUIToolbarLayout(SQLiteConnection cnn, string layoutName)
        {
            CreateMainUIToolbarLayoutsTable(cnn);
            List<MainUIToolbarData> result = new List<MainUIToolbarData>();
            using (DbCommand dbCommand = cnn.CreateCommand())
            {
                dbCommand.CommandText =
                    @"SELECT [LayoutName], [Toolbar], [Visible], [LocationX], [LocationY] FROM [MainUIToolbarLayouts] WHERE [LayoutName] = (?)";
                DbParameter layoutNameParameter = dbCommand.CreateParameter();
                layoutNameParameter.SourceColumn = "LayoutName";
                layoutNameParameter.Value = layoutName;
                dbCommand.Parameters.Add(layoutNameParameter);
                using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                {
                    while (dbDataReader.Read())
                    {
                        object[] values = new object[5];
                        // Columns come back in SELECT order: index 0 is LayoutName (not used,
                        // because it equals the argument), 1 is Toolbar, 2 is Visible, 3 and 4 are
                        // the location. The direct casts need a non-null TEXT and INTEGER values
                        // in these columns.
                        dbDataReader.GetValues(values);
                        MainUIToolbarData item = new MainUIToolbarData
                        {
                            Name = (string) values[1],
                            Visible = ((long) values[2] == 1),
                            Location = new Point((int) (long) values[3], (int) (long) values[4])
                        };
                        result.Add(item);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces a layout's toolbars: deletes every row for the layout, then inserts one row per
        /// toolbar. An empty collection leaves the layout with no rows. Two toolbars with the same
        /// Name break the primary key, and the second insert throws.
        /// </summary>
        internal static void UpdateMainUIToolbarLayout(SQLiteConnection cnn, string layoutName, ICollection<MainUIToolbarData> toolbars)
        {
            CreateMainUIToolbarLayoutsTable(cnn);
            using (DbCommand dbCommand = cnn.CreateCommand())
            {
                dbCommand.CommandText = @"DELETE FROM [MainUIToolbarLayouts] WHERE [LayoutName] = (?)";
                DbParameter deleteLayoutNameParameter = dbCommand.CreateParameter();
                deleteLayoutNameParameter.SourceColumn = "LayoutName";
                deleteLayoutNameParameter.Value = layoutName;
                dbCommand.Parameters.Add(deleteLayoutNameParameter);
                dbCommand.ExecuteNonQuery();   
            }
            foreach (MainUIToolbarData toolbar in toolbars)
            {
                using (DbCommand dbCommand = cnn.CreateCommand())
                {
                    // The five placeholders follow the table's column order, so the parameters are
                    // added in that same order below.
                    dbCommand.CommandText = @"INSERT INTO [MainUIToolbarLayouts] VALUES (?,?,?,?,?)";

                    DbParameter layoutNameParameter = dbCommand.CreateParameter();
                    layoutNameParameter.SourceColumn = "LayoutName";
                    DbParameter toolbarParameter = dbCommand.CreateParameter();
                    toolbarParameter.SourceColumn = "Toolbar";
                    DbParameter visibleParameter = dbCommand.CreateParameter();
                    visibleParameter.SourceColumn = "Visible";
                    DbParameter locationXParameter = dbCommand.CreateParameter();
                    locationXParameter.SourceColumn = "LocationX";
                    DbParameter locationYParameter = dbCommand.CreateParameter();
                    locationYParameter.SourceColumn = "LocationY";

                    dbCommand.Parameters.AddRange(
                        new[] {
                            layoutNameParameter,
                            toolbarParameter,
                            visibleParameter,
                            locationXParameter,
                            locationYParameter
                            });
                    layoutNameParameter.Value = layoutName;
                    toolbarParameter.Value = toolbar.Name;
                    // A bool is bound here; GetMainUIToolbarLayout reads the stored value back and
                    // treats 1 as true.
                    visibleParameter.Value = toolbar.Visible;
                    locationXParameter.Value = toolbar.Location.X;
                    locationYParameter.Value = toolbar.Location.Y;

                    dbCommand.ExecuteNonQuery();   
                }
            }
        }

        /// <summary>
        /// Ensures the table exists, then inserts one window row for the layout. The onTop integer
        /// is stored in TopMost, where GetLayoutNodes reads any nonzero value as true. Returns
        /// false after logging an SQLiteException, and true otherwise.
        /// </summary>
        internal static bool InsertLayoutNode(SQLiteConnection cnn, string layoutName, string windowName, int onTop, string parameters, int x, int y, int width, int height, bool isWidthHeightCorrect)
        {
            using (TransactionScope tscope = new TransactionScope())
            {
                CreateInternalLayoutsTable(cnn);

                using (DbCommand cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = @"INSERT INTO [InternalLayouts] VALUES(?, ?, ?, ?, ?, ?, ?, ?)";

                    DbParameter paramLayoutName = cmd.CreateParameter(); paramLayoutName.SourceColumn = "LayoutName";
                    DbParameter paramWindowName = cmd.CreateParameter(); paramWindowName.SourceColumn = "WindowName";
                    DbParameter paramOnTop = cmd.CreateParameter(); paramOnTop.SourceColumn = "TopMost";
                    DbParameter paramParameters = cmd.CreateParameter(); paramParameters.SourceColumn = "Parameters";
                    DbParameter paramX = cmd.CreateParameter(); paramX.SourceColumn = "X";
                    DbParameter paramY = cmd.CreateParameter(); paramY.SourceColumn = "Y";
                    // Height is added before Width to match the column order of InternalLayouts,
                    // even though the method takes width before height.
                    DbParameter paramHeight = cmd.CreateParameter(); paramHeight.SourceColumn = "Height";
                    DbParameter paramWidth = cmd.CreateParameter(); paramWidth.SourceColumn = "Width";

                    cmd.Parameters.Add(paramLayoutName);
                    cmd.Parameters.Add(paramWindowName);
                    cmd.Parameters.Add(paramOnTop);
                    cmd.Parameters.Add(paramParameters);
                    cmd.Parameters.Add(paramX);
                    cmd.Parameters.Add(paramY);
                    cmd.Parameters.Add(paramHeight);
                    cmd.Parameters.Add(paramWidth);

                    paramLayoutName.Value = layoutName;
                    paramWindowName.Value = windowName;
                    paramOnTop.Value = onTop;
                    paramParameters.Value = parameters;
                    paramX.Value = x;
                    paramY.Value = y;
                    // The swap runs whenever the check is false, which includes a missing table or
                    // a missing Default/MAIN_WINDOW row. The caller takes the check before it
                    // deletes the old layout, so re-saving the Default layout keeps the order
                    // GetLayoutNodes reads with.
                    if (!isWidthHeightCorrect)
                    {
                        Swap(ref width, ref height);
                    }

                    paramHeight.Value = height;
                    paramWidth.Value = width;

                    try
                    {
                        cmd.ExecuteNonQuery();
                        // Complete runs only after a successful insert. The early return in the
                        // catch leaves the scope without completing it.
                        tscope.Complete();
                    }
                    catch (SQLiteException ex)
                    {
                        Logger.Logger.LogError("InsertInToTagValueDB Exception", ex);
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Removes every row of the named layout. The table is created first, so this does not fail
        /// on a fresh database.
        /// </summary>
        internal static void DeleteLayout(SQLiteConnection cnn, string layoutName)
        {
            CreateInternalLayoutsTable(cnn);
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = @"DELETE From [InternalLayouts] WHERE LayoutName = (?)";

                DbParameter paramLayoutName = cmd.CreateParameter();
                paramLayoutName.SourceColumn = "LayoutName";

                cmd.Parameters.Add(paramLayoutName);
                paramLayoutName.Value = layoutName;

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Drops the whole InternalLayouts table, removing all layouts. Later layout calls recreate
        /// it empty through CreateInternalLayoutsTable.
        /// </summary>
        internal static void DeleteAllLayouts(SQLiteConnection cnn)
        {
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = @"DROP Table if exists [InternalLayouts]";
                cmd.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Returns each stored layout name once. With no ORDER BY, the order is whatever SQLite
        /// yields.
        /// </summary>
        internal static List<string> GetNamesOfLayouts(SQLiteConnection cnn)
        {
            List<string> result = new List<string>();
            
            CreateInternalLayoutsTable(cnn);

            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = @"SELECT DISTINCT [LayoutName] From [InternalLayouts]";

                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a LayoutNode from each stored row of the layout, undoing a stored width/height
        /// swap. An unknown name gives an empty list.
        /// </summary>
        internal static List<LayoutNode> GetLayoutNodes(SQLiteConnection cnn, string layoutName)
        {
            List<LayoutNode> result = new List<LayoutNode>();

            CreateInternalLayoutsTable(cnn);
            // The check is taken once per call from the Default/MAIN_WINDOW row, and its result is
            // applied to every row of the requested layout, whichever layout that is.
            bool widthHeightCorrect = IsWidthHeightCorrect(cnn);
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = @"SELECT [LayoutName], [WindowName], [TopMost], [Parameters], [X], [Y], [Height], [Width] FROM [InternalLayouts] WHERE [LayoutName] = (?)";

                DbParameter paramLayoutName = cmd.CreateParameter();
                paramLayoutName.SourceColumn = "LayoutName";
                paramLayoutName.Value = layoutName;

                cmd.Parameters.Add(paramLayoutName);

                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string windowName = Convert.ToString(reader["WindowName"]);
                        // Any nonzero TopMost reads as true.
                        bool topMost = Convert.ToInt32(reader["TopMost"]) != 0;
                        string parameters = Convert.ToString(reader["Parameters"]);
                        int x = Convert.ToInt32(reader["X"]);
                        int y = Convert.ToInt32(reader["Y"]);
                        int height = Convert.ToInt32(reader["Height"]);
                        int width = Convert.ToInt32(reader["Width"]);
                        if (!widthHeightCorrect)
                        {
                            Swap(ref width, ref height);
                        }

                        // Rectangle takes width before height, so after a swap the Height column
                        // becomes the rectangle's width.
                        Rectangle r = new Rectangle(x, y, width, height);

                        LayoutNode ln = new LayoutNode(windowName, topMost, parameters, r);

                        result.Add(ln);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Exchanges the two values in place. Both layout readers and writers use it, so a value
        /// swapped on write is swapped back on read.
        /// </summary>
        private static void Swap(ref int x, ref int y)
        {
            int temp = x;
            x = y;
            y = temp;
        }

        /// <summary>
        /// Lists every OptionName in the table. Under the primary key each name appears once
        /// anyway. With no ORDER BY the order is not fixed, and an empty table gives an empty list.
        /// </summary>
        internal static List<string> GetAllOptionsFromDB(SQLiteConnection cnn, string tableName)
        {
            List<string> ret = new List<string>();

            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT DISTINCT OptionName From " + tableName;

                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        ret.Add(rdr.GetString(0));
                    }
                }
            }

            return ret;
        }
    }
}
