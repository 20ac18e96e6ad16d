using System;
using System.Windows.Forms;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	/// <summary>
	/// Requests FIX messages and delivers them. The library's callers implement it.
	/// </summary>
	public interface IFixMessageRequester : IDisposable
	{
		event EventHandler<EventArgs<FixMessage>> OnFixUpdate;
		event MethodInvoker OnDownloadComplete;
		void RequestData();
		void CancelRequest();
		bool DownloadComplete { get; }
	}
}
