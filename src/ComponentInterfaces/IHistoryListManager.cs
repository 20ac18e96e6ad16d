/*
 * Declares how to fetch a HistoryList by a string key.
 */
namespace CALRIRIX.GeneralFunctionLibrary.ComponentInterfaces
{
	public interface IHistoryListManager
	{
		HistoryList GetHistoryList(string key);
	}
}
