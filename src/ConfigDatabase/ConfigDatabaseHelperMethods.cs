/*
 * Static helpers that run SQL on an already open SQLite connection for three kinds of data. The
 * first is option tables that map a unique OptionName to a text Value. The second is per-layout
 * toolbar visibility and position. The third is per-layout window bounds. Table names are spliced
 * into the SQL text, while values are bound as positional "?" parameters, so each parameter must
 * be added in the order its placeholder appears. Most layout methods create their table first, so
 * they also work on a fresh database. Window width and height are stored swapped whenever
 * IsWidthHeightCorrect reports false, and GetLayoutNodes applies the same swap when reading, so
 * the two directions must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Transactions;
using System.Data.SQLite;

using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Layout;

namespace CALRIRIX.GeneralFunctionLibrary.ConfigDatabase
{
    internal static class ConfigDatabaseHelperMethods
    {
        /// <summary>
        /// Removes three tables from an older schema; DROP TABLE IF EXISTS makes repeated calls
        /// harmless once they are gone.
        /// </summary>
        internal static void DropLegacyTables(SQLiteConnection cnn)
        {
            string[] legacyObjects = new string[] { "InternalLayoutsMetadata", "MainUIToolstripLayouts", "MainUIToolbarPanelLayouts" };
            foreach (string previousDbObject in legacyObjects)
            {
                using (DbCommand cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = "DROP TABLE IF EXISTS ["+ previousDbObject + "]";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Makes an option table whose OptionName is the primary key, so each option has at most
        /// one row; tableName goes into the SQL text unquoted, so it must be a plain identifier.
        /// </summary>
        internal static void CreateTable(SQLiteConnection cnn, string tableName)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + tableName + " (OptionName TEXT, Value TEXT, CONSTRAINT PrimKey_OptName PRIMARY KEY (OptionName))";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a new option row and returns false instead of throwing when SQLite rejects it, for
        /// example when the tag already exists and the primary key is violated; the error is
        /// logged.
        /// </summary>
        internal static bool InsertInToTagValueDB(SQLiteConnection cnn, string tableName, string tag, string value)
        {
            using (var xa = new TransactionScope())
            {
                bool result = true;
                using (DbCommand cmd = cnn.CreateCommand())
                {
                    // Values are bound by position, not by SourceColumn, so op must be added
                    // before pt to match the (OptionName, Value) column order.
                    cmd.CommandText = "INSERT INTO " + tableName + " VALUES(?, ?)";

                    DbParameter op = cmd.CreateParameter();
                    op.SourceColumn = "OptionName";
                    DbParameter pt = cmd.CreateParameter();
                    pt.SourceColumn = "Value";

                    cmd.Parameters.Add(op);
                    cmd.Parameters.Add(pt);

                    op.Value = tag;
                    pt.Value = value;

                    try
                    {
                        cmd.ExecuteNonQuery();
                        // Complete is reached only after a successful insert; on an exception the
                        // scope is disposed without it.
                        xa.Complete();
                    }
                    catch (SQLiteException ex)
                    {
                        Logger.Logger.LogError("InsertInToTagValueDB Exception", ex);
                        result = false;
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Changes the Value of an existing tag and returns true only if at least one row matched,
        /// so an unknown tag gives false without an exception, as does a logged SQLite error.
        /// </summary>
        internal static bool UpdateInToTagValueDB(SQLiteConnection cnn, string tableName, string tag, string value)
        {
            using (var xa = new TransactionScope())
            {
                bool result = false;
                using (DbCommand cmd = cnn.CreateCommand())
                {
                    // The SET placeholder comes first, so pt (Value) is added before op
                    // (OptionName); swapping the Add calls would write the tag into Value.
                    cmd.CommandText = "UPDATE " + tableName + " SET Value = (?) WHERE OptionName = (?)";

                    DbParameter pt = cmd.CreateParameter();
                    pt.SourceColumn = "Value";
                    DbParameter op = cmd.CreateParameter();
                    op.SourceColumn = "OptionName";

                    cmd.Parameters.Add(pt);
                    cmd.Parameters.Add(op);

                    pt.Value = value;
                    op.Value = tag;

                    try
                    {
                        int rowsUpdated = cmd.ExecuteNonQuery();
                        result = (rowsUpdated > 0);
                        xa.Complete();
                    }
                    catch (SQLiteException ex)
                    {
                        Logger.Logger.LogError("InsertInToTagValueDB Exception", ex);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Returns the stored text for a tag, or null when no row matches (ExecuteScalar yields
        /// null) and also when the column holds NULL or a non-string, because "as string" turns
        /// those into null.
        /// </summary>
        internal static string GetFromTagValueDB(SQLiteConnection cnn, string tableName, string tag)
        {
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT Value From " + tableName + " WHERE OptionName = (?)";

                DbParameter op = cmd.CreateParameter();
                op.SourceColumn = "OptionName";
                op.Value = tag;

                cmd.Parameters.Add(op);
                object result = cmd.ExecuteScalar();
                if (result != null)
                {
                    return result as string;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes one tag and returns the count from ExecuteNonQuery, which is 0 when the tag was
        /// not present.
        /// </summary>
        internal static int RemoveFromTagValueDB(SQLiteConnection cnn, string tableName, string tag)
        {
            int result;
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "DELETE From " + tableName + " WHERE OptionName = (?)";
                DbParameter op = cmd.CreateParameter();
                op.SourceColumn = "OptionName";
                cmd.Parameters.Add(op);
                op.Value = tag;
                result = cmd.ExecuteNonQuery();
            }
            return result;
        }

        /// <summary>
        /// Drops the whole table rather than deleting rows, so CreateTable must run again before
        /// the table is used; without IF EXISTS a missing table raises an error.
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

        #region MainUI Layout
        /// <summary>
        /// One row per toolbar within a layout, keyed by (LayoutName, Toolbar); Visible and
        /// locations are stored as integers.
        /// </summary>
        internal static void CreateMainUIToolbarLayoutsTable(SQLiteConnection cnn)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS [MainUIToolbarLayouts] ([LayoutName] TEXT, [Toolbar] TEXT, [Visible] INTEGER, [LocationX] INTEGER, [LocationY] INTEGER, PRIMARY KEY ([LayoutName], [Toolbar]))";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// One row per saved window; the table has no key, so the same window can appear more than
        /// once in a layout unless its rows are deleted first.
        /// </summary>
        internal static void CreateInternalLayoutsTable(SQLiteConnection cnn)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS [InternalLayouts] ([LayoutName] TEXT, [WindowName] TEXT, [TopMost] INTEGER, [Parameters] TEXT, [X] INTEGER, [Y] INTEGER, [Height] INTEGER, [Width] INTEGER)";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Decides the width/height orientation for the whole database from a single row, the
        /// Default layout's MAIN_WINDOW, and returns false when the table or that row is missing.
        /// </summary>
        internal static bool IsWidthHeightCorrect(SQLiteConnection cnn)
        {

            using (DbCommand cmd = cnn.CreateCommand())
            {
                // EXISTS yields 0 or 1, which SQLite returns as a 64-bit integer, hence the cast
                // to long.
                cmd.CommandText = @"SELECT EXISTS (SELECT * FROM [sqlite_master] WHERE [type] = 'table' AND [name] = 'InternalLayouts')";
                long tableExists = (long)cmd.ExecuteScalar();
                if (tableExists == 0)
                    return false;
            }

            // returns true when Width is senseful greater than height [Default MainUI]
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT [Height], [Width] FROM [InternalLayouts] WHERE [LayoutName] = 'Default' AND [WindowName] = 'MAIN_WINDOW'";
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {

                        Int32 width = Convert.ToInt32(reader["Width"]);
                        Int32 height = Convert.ToInt32(reader["Height"]);
                        // Example: Width 1920 and Height 1080 give true; Width 1080 and Height
                        // 1920 give false, and so does a square window with equal values.
                        return (width > height);
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Reads every toolbar row of a layout into MainUIToolbarData; an unknown layout gives an
        /// empty list, because the table is created first rather than being missing.
        /// </summary>
        internal static IList<MainUIToolbarData> GetMainUIToolbarLayout(SQLiteConnection cnn, string layoutName)
        {
            CreateMainUIToolbarLayoutsTable(cnn);
            List<MainUIToolbarData> result = new List<MainUIToolbarData>();
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT [LayoutName], [Toolbar], [Visible], [LocationX], [LocationY] FROM [MainUIToolbarLayouts] WHERE [LayoutName] = (?)";
                DbParameter op = cmd.CreateParameter();
                op.SourceColumn = "LayoutName";
                op.Value = layoutName;
                cmd.Parameters.Add(op);
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] rowItems = new object[5];
                        reader.GetValues(rowItems);

                        String toolbarName = (String)rowItems[1];
                        // SQLite returns INTEGER columns as Int64, so each value is unboxed as
                        // Int64 before narrowing; Visible counts as true only when the stored
                        // value is exactly 1.
                        Boolean isVisible = (Int64)rowItems[2] == 1;
                        Point location = new Point((Int32)(Int64)rowItems[3], (Int32)(Int64)rowItems[4]);

                        result.Add(new MainUIToolbarData
                        {
                            Name = toolbarName,
                            Visible = isVisible,
                            Location = location
                        });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces a layout's toolbar rows by deleting them all and then inserting one row per
        /// entry; two entries with the same Name violate the (LayoutName, Toolbar) key and make the
        /// later insert throw.
        /// </summary>
        internal static void UpdateMainUIToolbarLayout(SQLiteConnection cnn, string layoutName, ICollection<MainUIToolbarData> toolbars)
        {
            CreateMainUIToolbarLayoutsTable(cnn);

            // Clear old toolbar data
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM [MainUIToolbarLayouts] WHERE [LayoutName] = (?)";
                DbParameter op = cmd.CreateParameter();
                op.SourceColumn = "LayoutName";
                op.Value = layoutName;
                cmd.Parameters.Add(op);
                cmd.ExecuteNonQuery();
            }

            // Insert new data
            foreach (MainUIToolbarData toolbarData in toolbars)
            {
                using (DbCommand cmd = cnn.CreateCommand())
                {
                    // VALUES binds in table column order (LayoutName, Toolbar, Visible, LocationX,
                    // LocationY), which is the order the AddRange array lists.
                    cmd.CommandText = "INSERT INTO [MainUIToolbarLayouts] VALUES (?,?,?,?,?)";
                    DbParameter paramLayoutName = cmd.CreateParameter();
                    paramLayoutName.SourceColumn = "LayoutName";
                    DbParameter paramToolbar = cmd.CreateParameter();
                    paramToolbar.SourceColumn = "Toolbar";
                    DbParameter paramVisible = cmd.CreateParameter();
                    paramVisible.SourceColumn = "Visible";
                    DbParameter paramLocationX = cmd.CreateParameter();
                    paramLocationX.SourceColumn = "LocationX";
                    DbParameter paramLocationY = cmd.CreateParameter();
                    paramLocationY.SourceColumn = "LocationY";

                    cmd.Parameters.AddRange(new DbParameter[] { paramLayoutName, paramToolbar, paramVisible, paramLocationX, paramLocationY });
                    paramLayoutName.Value = layoutName;
                    paramToolbar.Value = toolbarData.Name;
                    paramVisible.Value = toolbarData.Visible;
                    paramLocationX.Value = toolbarData.Location.X;
                    paramLocationY.Value = toolbarData.Location.Y;

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Appends one window row to a layout and returns false if SQLite rejects it; the table is
        /// created inside the same scope before the insert.
        /// </summary>
        internal static bool InsertLayoutNode(SQLiteConnection cnn, string layoutName, string windowName, int onTop, string parameters, int x, int y, int width, int height, bool isWidthHeightCorrect)
        {
            using (var xa = new TransactionScope())
            {
                CreateInternalLayoutsTable(cnn);
                using (DbCommand cmd = cnn.CreateCommand())
                {
                    // Placeholders follow the table's column order, which puts Height before
                    // Width; the parameters are added in that same order.
                    cmd.CommandText = "INSERT INTO [InternalLayouts] VALUES(?, ?, ?, ?, ?, ?, ?, ?)";

                    DbParameter paramLayoutName = cmd.CreateParameter();
                    paramLayoutName.SourceColumn = "LayoutName";
                    DbParameter paramWindowName = cmd.CreateParameter();
                    paramWindowName.SourceColumn = "WindowName";
                    DbParameter paramOnTop = cmd.CreateParameter();
                    paramOnTop.SourceColumn = "TopMost";
                    DbParameter paramParameters = cmd.CreateParameter();
                    paramParameters.SourceColumn = "Parameters";
                    DbParameter paramX = cmd.CreateParameter();
                    paramX.SourceColumn = "X";
                    DbParameter paramY = cmd.CreateParameter();
                    paramY.SourceColumn = "Y";
                    DbParameter paramHeight = cmd.CreateParameter();
                    paramHeight.SourceColumn = "Height";
                    DbParameter paramWidth = cmd.CreateParameter();
                    paramWidth.SourceColumn = "Width";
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

                    // The caller takes IsWidthHeightCorrect before it deletes the old layout, so
                    // re-saving the Default layout keeps the order GetLayoutNodes reads with.
                    if (!isWidthHeightCorrect)
                    {
                        // Example: width 800 and height 600 with the flag false store Height 800
                        // and Width 600, and GetLayoutNodes, reading with the same false flag,
                        // swaps them back to 800 by 600.
                        Swap(ref width, ref height);
                    }

                    paramHeight.Value = height;
                    paramWidth.Value = width;

                    try
                    {
                        cmd.ExecuteNonQuery();
                        xa.Complete();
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
        /// Removes every window row of the named layout, which is needed before saving it again
        /// because the table has no key to stop duplicates.
        /// </summary>
        internal static void DeleteLayout(SQLiteConnection cnn, string layoutName)
        {
            CreateInternalLayoutsTable(cnn);
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "DELETE From [InternalLayouts] WHERE LayoutName = (?)";
                DbParameter op = cmd.CreateParameter();
                op.SourceColumn = "LayoutName";
                cmd.Parameters.Add(op);
                op.Value = layoutName;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Drops all window layouts at once; later layout calls recreate the empty table, and
        /// IsWidthHeightCorrect then returns false until a Default MAIN_WINDOW row exists again.
        /// </summary>
        internal static void DeleteAllLayouts(SQLiteConnection cnn)
        {
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "DROP Table if exists [InternalLayouts]";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// DISTINCT is needed because a layout has one row per window, so its name repeats.
        /// </summary>
        internal static List<string> GetNamesOfLayouts(SQLiteConnection cnn)
        {
            List<string> result = new List<string>();

            CreateInternalLayoutsTable(cnn);
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT DISTINCT [LayoutName] From [InternalLayouts]";
                using (SQLiteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        result.Add(r.GetString(0));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the window list for one layout and undoes the storage swap. The table is created
        /// before IsWidthHeightCorrect runs, so the only way to get false here is a missing or
        /// non-landscape Default MAIN_WINDOW row.
        /// </summary>
        internal static List<LayoutNode> GetLayoutNodes(SQLiteConnection cnn, string layoutName)
        {
            List<LayoutNode> layoutNodes = new List<LayoutNode>();

            CreateInternalLayoutsTable(cnn);

            // The flag is taken once, before the reader opens, and applies to every row of the
            // layout.
            bool isCorrectWidthHeight = IsWidthHeightCorrect(cnn);

            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT [LayoutName], [WindowName], [TopMost], [Parameters], [X], [Y], [Height], [Width] FROM [InternalLayouts] WHERE [LayoutName] = (?)";
                DbParameter op = cmd.CreateParameter();
                op.SourceColumn = "LayoutName";
                op.Value = layoutName;
                cmd.Parameters.Add(op);
                using (SQLiteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // Columns are read by name with Convert, so the result does not depend on
                        // whether SQLite returns them as Int64 or Int32.
                        string windowName = Convert.ToString(r["WindowName"]);

                        // Topmost is enabled if the stored value is non-zero
                        bool onTop = !(Convert.ToInt32(r["TopMost"]) == 0);

                        string parameters = Convert.ToString(r["Parameters"]);
                        int X = Convert.ToInt32(r["X"]);
                        int Y = Convert.ToInt32(r["Y"]);
                        int height = Convert.ToInt32(r["Height"]);
                        int width = Convert.ToInt32(r["Width"]);

                        if (!isCorrectWidthHeight)
                        {
                            Swap(ref width, ref height);
                        }

                        // Rectangle takes (x, y, width, height), so the width and height must
                        // already be swapped back at this point.
                        Rectangle bounds = new Rectangle(X, Y, width, height);
                        LayoutNode node = new LayoutNode(windowName, onTop, parameters, bounds);
                        layoutNodes.Add(node);
                    }
                }
            }

            return layoutNodes;
        }
        /// <summary>
        /// Exchanges two integers; both InsertLayoutNode and GetLayoutNodes use it so the stored
        /// order and the read order stay inverse.
        /// </summary>
        private static void Swap(ref Int32 x, ref Int32 y)
        {
            Int32 temp = x;
            x = y;
            y = temp;
        }
        #endregion
        /// <summary>
        /// Lists every OptionName in an option table, in the order SQLite returns them; tableName
        /// goes into the SQL text as given.
        /// </summary>
        internal static List<string> GetAllOptionsFromDB(SQLiteConnection cnn, string tableName)
        {
            List<string> AllOptions = new List<string>();
            using (SQLiteCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "SELECT DISTINCT OptionName From " + tableName;
                using (SQLiteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        AllOptions.Add(r.GetString(0));
                    }
                }
            }
            return AllOptions;
        }
    }
}
