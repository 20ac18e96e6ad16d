namespace CALRIRIX.GeneralFunctionLibrary.Logger
{
    /// <summary>
    /// Enumeration that is used in determination of what to log.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Severity falls with the numeric value here, so Debug sits below Error and above Info.
        /// </summary>
        Critical,   // Used when an error occurred such that the overall program cannot continue.
        Error,      // Used when an error occurred such that the current process cannot continue.
        Debug,      // Used to trace flow of control of specific methods in specific classes.
        Info        // Used to trace flow of control of the overall L2 or IEControl application.
    }
}
