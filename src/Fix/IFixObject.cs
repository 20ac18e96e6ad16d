namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	/// <summary>
	/// A business object that FIX messages update. The library's callers implement it.
	/// </summary>
	public interface IFixObject
	{
		IUpdate Process(FixMessage message);
	}
}
