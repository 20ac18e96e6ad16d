using System.Collections.Generic;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -

namespace CALRIRIX.GeneralFunctionLibrary.StreamingFigures
{
    /// <summary>
    /// Defines a contract for interacting with streaming figures that should be stored
    /// in persistant storage.
    /// </summary>
    public interface IStreamingFiguresRepository
    {
        /// <summary>
        /// Save a list of default streaming figures that are located on the IEC
        /// </summary>
        void SaveDefaultStreamingFigures(IEnumerable<string> streamingFigureNames);
        /// <summary>
        /// Save a list of physical streaming figures to storage
        /// </summary>
        void SavePhysicalStreamingFigures(IEnumerable<string> streamingFigureNames);

        /// <summary>
        /// Gets the default IEC streaming figures
        /// </summary>
        List<string> GetDefautStreamingFigures();
        /// <summary>
        /// Gets the physical streaming figures that were placed on the IEC
        /// </summary>
        List<string> GetPhysicalStreamingFigures();
    }
}
