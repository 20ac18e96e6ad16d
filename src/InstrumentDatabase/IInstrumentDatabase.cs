/*
 * Declares the contract for an instrument store read through System.Data types. It covers an
 * in-memory copy that can be loaded, checked and released, per-exchange and whole-table queries,
 * and writes queued with an Operation value.
 */
using System.Data;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
using CALRIRIX.GeneralFunctionLibrary.InstrumentDatabase;

namespace CALRIRIX.GeneralFunctionLibrary.InstrumentDatabase
{
    // - - - - - -
    // Interfaces
    // - - - - - -
    public interface IInstrumentDatabase
    {
        string Environment { get; set; }
        void SetEnvironmentPath(string environment);
        void LoadAll();
        void ReleaseMemDB();
        void BulkWriteEnqueue(string exchangeName, string instrumentName, string factoryString, string instrumentFields, Operation dbOp);
        bool IsDBLoaded();
        /// <summary>
        /// Both exchange queries take the same name; this form returns rows, the next a DataSet.
        /// </summary>
        DataRow[] GetInstrumentsForExchangeMem(string exchangeName);

        DataSet GetInstrumentsForExchange(string exchangeName);
        DataTable GetWholeDB();
    }

    // - - - - - -
    // Enumerator
    // - - - - - - -
    public enum Operation
    {
        /// <summary>
        /// Being the first member, NoOp is the default Operation value.
        /// </summary>
        NoOp,
        Add,
        Update,
        Remove
    }
}
