namespace CALRIRIX.GeneralFunctionLibrary
{
    /// <summary>
    /// An entry of a HistoryList, which matches entries by Key.
    /// </summary>
    public class HistoryItem
    {
        private readonly string _key;

        public HistoryItem(string key)
        {
            _key = key;
        }

        public string Key
        {
            get { return _key; }
        }
    }
}
