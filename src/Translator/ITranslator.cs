// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Translator
{
    /// <summary>
    /// Contract for getting a translation dictionary entry. The interface features
    /// two methods, GetSafeWord and GetWord. The Get Safe Word method is safe for 
    /// cross threaded use, while the Get Word word is not guaranteed to be safe
    /// for cross-threaded use. 
    /// </summary>
    public interface ITranslator
    {
        // - - - - - - - - - -
        // Public Interface
        // - - - - - - - - - -
        string GetWord(string lookupToken);
        /// <summary>
        /// Use this overload from non-UI threads, because GetWord is not guaranteed to be thread
        /// safe.
        /// </summary>
        string GetSafeWord(string lookupToken);
    }
}
