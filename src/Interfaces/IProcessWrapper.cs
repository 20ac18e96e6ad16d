using System.Diagnostics;
using System.Security;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    /// <summary>
    /// This interface will wrap the calls made by the L2 components
    /// into a single interface. The ProcessWrapper will merely wrap logging
    /// around calls that are being made on the Process class more than anything else.
    /// </summary>
    public interface IProcessWrapper
    {
        // - - - - - - - - - -
        // Public Interface
        // - - - - - - - - - -
        #region Methods
        void EnterDebugMode();

        /// <summary>
        /// Process objects hold operating system handles, so callers should dispose what these
        /// methods return.
        /// </summary>
        Process GetCurrentProcess();
        Process GetProcessById(int processId);
        Process GetProcessById(int processId, string machineName);
        Process[] GetProcesses();
        Process[] GetProcesses(string machineName);
        /// <summary>
        /// The name is given without an extension, as Process.GetProcessesByName expects, and no
        /// match yields an empty array.
        /// </summary>
        Process[] GetProcessesByName(string processName);
        Process[] GetProcessesByName(string processName, string machineName);
        /// <summary>
        /// This pairs with EnterDebugMode and should be called after it.
        /// </summary>
        void LeaveDebugMode();

        Process Start(ProcessStartInfo startInfo);
        Process Start(string fileName);
        Process Start(string fileName, string arguments);
        /// <summary>
        /// These credential overloads take the password as a SecureString, matching Process.Start.
        /// </summary>
        Process Start(string fileName, string arguments, string userName, SecureString password, string domain);
        Process Start(string fileName, string userName, SecureString password, string domain);
        #endregion Methods
    }
}
