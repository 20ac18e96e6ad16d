/*
 * Stores two separate name lists, default and physical, each in its own table on a connection from
 * the config database. The four public methods only pick the drop, create, insert and read steps
 * for one table, and Save and Get run those steps on a connection they open and dispose. A save
 * replaces the whole list, so saving an empty list leaves the table empty.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace CALRIRIX.GeneralFunctionLibrary.StreamingFigures
{
    /// <summary>
    /// Keeps the streaming figures in the user's config database.
    /// </summary>
    public class StreamingFiguresRepository : IStreamingFiguresRepository
    {
        public void SaveDefaultStreamingFigures(IEnumerable<string> streamingFigureNames)
        {
            Save(streamingFigureNames,
                StreamingFiguresDataAccessLayer.DropDefaultStreamingFiguresTable,
                StreamingFiguresDataAccessLayer.CreateDefaultStreamingFiguresTable,
                StreamingFiguresDataAccessLayer.InsertDefaultStreamingFigure);
        }

        public void SavePhysicalStreamingFigures(IEnumerable<string> streamingFigureNames)
        {
            Save(streamingFigureNames,
                StreamingFiguresDataAccessLayer.DropPhysicalStreamingFiguresTable,
                StreamingFiguresDataAccessLayer.CreatePhysicalStreamingFiguresTable,
                StreamingFiguresDataAccessLayer.InsertPhysicalStreamingFigure);
        }

        public List<string> GetDefautStreamingFigures()
        {
            return Get(StreamingFiguresDataAccessLayer.CreateDefaultStreamingFiguresTable,
                StreamingFiguresDataAccessLayer.GetDefaultStreamingFigureNames);
        }

        public List<string> GetPhysicalStreamingFigures()
        {
            return Get(StreamingFiguresDataAccessLayer.CreatePhysicalStreamingFiguresTable,
                StreamingFiguresDataAccessLayer.GetPhysicalStreamingFigureNames);
        }

        /// <summary>
        /// Replaces the table's rows with the names, in the order given.
        /// </summary>
        private static void Save(IEnumerable<string> streamingFigureNames,
            Action<SQLiteConnection> dropTable, Action<SQLiteConnection> createTable,
            Action<SQLiteConnection, string> insert)
        {
            // One connection serves every step and is disposed when the using block ends, even if
            // an insert throws.
            using (SQLiteConnection connection = ConfigDatabase.ConfigDatabase.Instance.GetConnection())
            {
                // Dropping before creating clears earlier rows, so saving Margin, Cash after Cash,
                // Equity, Margin leaves exactly two rows in that order.
                dropTable(connection);
                createTable(connection);
                foreach (string streamingFigureName in streamingFigureNames)
                {
                    insert(connection, streamingFigureName);
                }
            }
        }

        /// <summary>
        /// The names are read into the list while the connection is still open.
        /// </summary>
        private static List<string> Get(Action<SQLiteConnection> createTable,
            Func<SQLiteConnection, IEnumerable<string>> readNames)
        {
            using (SQLiteConnection connection = ConfigDatabase.ConfigDatabase.Instance.GetConnection())
            {
                createTable(connection);
                // Copying into the List enumerates the names now; a lazy sequence enumerated after
                // the using block would meet a disposed connection.
                return new List<string>(readNames(connection));
            }
        }
    }
}
