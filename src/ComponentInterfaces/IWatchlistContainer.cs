/*
 * Declares listing named watchlists and adding symbols to one.
 */
namespace CALRIRIX.GeneralFunctionLibrary.ComponentInterfaces
{
	public interface IWatchlistContainer
	{
		string[] Watchlists{get;}
		bool AddToWatchlist(string watchlistName, string[] symbols, bool create);
	}
}
