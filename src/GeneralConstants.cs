/*
 * Shared names of the instrument, snapshot and version files, plus one numeric factor.
 */
namespace CALRIRIX.GeneralFunctionLibrary
{
    public static class GeneralConstants
    {
        public const string InstrumentDatabaseFileName = "InstrumentDB.s3db";
        public const string InstrumentDatabase2FileName = "InstrumentDB2.s3db";
        public const string InstrumentSnapshotDatabaseFileName = "SnapshotDB2.s3db";
        public const string AlternativeInstrumentDatabase2FileName = "AltInstrumentDB2.s3db";
        public const string ExchangeVersionsFileName = "ExchangeVersions.xml";
        public const string InstrumentHierarchyFileName = "InstrumentHierarchy.xml";
        /// <summary>
        /// Declared static readonly rather than const, so other assemblies read the value at run
        /// time instead of copying it when they are compiled.
        /// </summary>
        public static readonly int FXMultiplier = 100000;
    }
}
