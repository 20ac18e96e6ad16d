namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	/// <summary>
	/// FIX tag numbers. Only the tags whose values the library defines are named; any other
	/// number is still a valid tag and prints as that number.
	/// </summary>
	public enum FixTag : uint
	{
		MsgType = 35,
		Side = 54,
	}
}
