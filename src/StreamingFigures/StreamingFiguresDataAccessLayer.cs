/*
 * Keeps two SQLite tables, SelectedBalances and PhysicalStreamingFigures, that each hold an
 * integer id and a text name. Each create or drop method runs one DDL statement in its own
 * transaction, while each insert adds one row outside any transaction of its own. The getters
 * stream the stored names back lazily. Every method except the getters catches any exception and
 * logs it instead of rethrowing, so callers are not told of a failure. Callers must pass an open
 * connection, because BeginTransaction and command execution need one.
 */
using CALRIRIX.GeneralFunctionLibrary.Logger;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

namespace CALRIRIX.GeneralFunctionLibrary.StreamingFigures
{
    internal static class StreamingFiguresDataAccessLayer
    {
        #region Methods

        internal static void CreateDefaultStreamingFiguresTable(SQLiteConnection connection)
        {
            try
            {
                // The commit runs only after ExecuteNonQuery succeeds. If the statement throws,
                // disposing the uncommitted transaction rolls it back and the catch logs the
                // error. Because of IF NOT EXISTS, calling this again on an existing table changes
                // nothing and raises no error.
                using (DbTransaction dbTransaction = connection.BeginTransaction())
                {
                    using (DbCommand createTableCommand = connection.CreateCommand())
                    {
                        // The balanceType column holds the figure name, which
                        // GetDefaultStreamingFigureNames later reads by ordinal 1.
                        createTableCommand.CommandText = "CREATE TABLE IF NOT EXISTS SelectedBalances (ID INTEGER PRIMARY KEY, balanceType TEXT)";

                        createTableCommand.ExecuteNonQuery();

                        dbTransaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogError("Failed to create default streaming figures table.", ex);
            }
        }

        internal static void CreatePhysicalStreamingFiguresTable(SQLiteConnection connection)
        {
            try
            {
                using (DbTransaction dbTransaction = connection.BeginTransaction())
                {
                    using (DbCommand createTableCommand = connection.CreateCommand())
                    {
                        createTableCommand.CommandText = "CREATE TABLE IF NOT EXISTS PhysicalStreamingFigures (StreamingFigureId INTEGER PRIMARY KEY, StreamingFigureName TEXT)";

                        createTableCommand.ExecuteNonQuery();

                        dbTransaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogError("Failed to create physical streaming figures table.", ex);
            }
        }

        internal static void DropDefaultStreamingFiguresTable(SQLiteConnection connection)
        {
            try
            {
                using (DbTransaction dbTransaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand dropTableCommand = connection.CreateCommand())
                    {
                        // IF EXISTS makes dropping a missing table a no-op rather than an error.
                        // Dropping also discards every stored row, so a create call is needed
                        // before any later insert.
                        dropTableCommand.CommandText = "DROP TABLE IF EXISTS SelectedBalances";

                        dropTableCommand.ExecuteNonQuery();

                        dbTransaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogError("Failed to drop default streaming figures table.", ex);
            }
        }

        internal static void DropPhysicalStreamingFiguresTable(SQLiteConnection connection)
        {            
            try
            {
                using (DbTransaction dbTransaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand dropTableCommand = connection.CreateCommand())
                    {
                        dropTableCommand.CommandText = "DROP TABLE IF EXISTS PhysicalStreamingFigures";

                        dropTableCommand.ExecuteNonQuery();

                        dbTransaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogError("Failed to drop physical streaming figures table.", ex);
            }
        }

        internal static void InsertDefaultStreamingFigure(SQLiteConnection connection, string streamingFigureName)
        {
            try
            {
                // No transaction is opened here, so each insert commits on its own unless the
                // caller already has a transaction open on the connection.
                using (DbCommand insertRowCommand = connection.CreateCommand())
                {
                    // The ? placeholders bind by position, in the order the parameters are added
                    // to the collection. The id must therefore be added before the name.
                    insertRowCommand.CommandText = "INSERT INTO SelectedBalances VALUES(?, ?)";

                    DbParameter idParameter = insertRowCommand.CreateParameter();

                    // SourceColumn only matters to data adapters. It plays no part in binding the
                    // values of this direct command.
                    idParameter.SourceColumn = "ID";
                    // Binding NULL to an INTEGER PRIMARY KEY column makes SQLite assign the next
                    // rowid. Nothing enforces uniqueness on the name, so inserting the same name
                    // twice stores two rows.
                    idParameter.Value = null;

                    DbParameter nameParameter = insertRowCommand.CreateParameter();

                    nameParameter.SourceColumn = "balanceType";
                    nameParameter.Value = streamingFigureName;

                    insertRowCommand.Parameters.Add(idParameter);
                    insertRowCommand.Parameters.Add(nameParameter);

                    insertRowCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogError(string.Format("Failed to insert into default view, streaming figure: {0}.", streamingFigureName), ex);
            }
        }

        internal static void InsertPhysicalStreamingFigure(SQLiteConnection connection, string streamingFigureName)
        {
            try
            {
                using (DbCommand insertRowCommand = connection.CreateCommand())
                {
                    insertRowCommand.CommandText = "INSERT INTO PhysicalStreamingFigures VALUES(?, ?)";

                    DbParameter idParameter = insertRowCommand.CreateParameter();

                    idParameter.SourceColumn = "StreamingFigureId";
                    idParameter.Value = null;

                    DbParameter nameParameter = insertRowCommand.CreateParameter();

                    nameParameter.SourceColumn = "StreamingFigureName";
                    nameParameter.Value = streamingFigureName;

                    insertRowCommand.Parameters.Add(idParameter);
                    insertRowCommand.Parameters.Add(nameParameter);

                    insertRowCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogError(string.Format("Failed to insert into physical view, streaming figure: {0}.", streamingFigureName), ex);
            }
        }

        /// <summary>
        /// This is an iterator, so the query does not run until enumeration starts. Errors during
        /// the query are not caught or logged here; they surface to whoever enumerates the result.
        /// </summary>
        internal static IEnumerable<string> GetDefaultStreamingFigureNames
        (
            SQLiteConnection connection
        )
        {
            // The command and reader stay open until enumeration finishes or the enumerator is
            // disposed, which foreach does automatically.
            using (SQLiteCommand queryTableCommand = connection.CreateCommand())
            {
                queryTableCommand.CommandText = "SELECT * FROM SelectedBalances";

                using (SQLiteDataReader queryTableReader = queryTableCommand.ExecuteReader())
                {
                    // An empty table yields an empty sequence rather than null.
                    if (queryTableReader == null || !queryTableReader.HasRows)
                    {
                        yield break;
                    }

                    while (queryTableReader.Read())
                    {
                        // With SELECT *, the first column is ID and the second is balanceType.
                        // Ordinal 1 therefore reads the name.
                        string streamingFigureName = queryTableReader.GetString(1);

                        yield return streamingFigureName;
                    }                                            
                }
            }
        }

        internal static IEnumerable<string> GetPhysicalStreamingFigureNames
        (
            SQLiteConnection connection
        )
        {
            using (SQLiteCommand queryTableCommand = connection.CreateCommand())
            {
                // The columns are listed explicitly, so the name is read by column name below
                // rather than by position.
                queryTableCommand.CommandText = @"SELECT StreamingFigureId, StreamingFigureName FROM PhysicalStreamingFigures";

                using (SQLiteDataReader queryTableReader = queryTableCommand.ExecuteReader())
                {
                    if (queryTableReader == null || !queryTableReader.HasRows)
                    {
                        yield break;
                    }

                    while (queryTableReader.Read())
                    {
                        // The as cast turns a database NULL (DBNull) into null, so the returned
                        // sequence can contain null entries.
                        string streamingFigureName = queryTableReader["StreamingFigureName"] as string;

                        yield return streamingFigureName;
                    }                                            
                }
            }
        }
        
        #endregion
    }
}
