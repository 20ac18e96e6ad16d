/*
 * Declares tick and trade direction enums with explicit values. TradeDirection is byte-sized and
 * has no member for 4.
 */
namespace CALRIRIX.GeneralFunctionLibrary.EnumTypes
{
	public enum TickDirection : int
	{
		DirectionInvalid = 0,
		DirectionDown = 1,
		DirectionStill = 2,
		DirectionUp = 3,
	}

	public enum TradeDirection : byte
	{
		Buy = 1,
		Sell = 2,
		Neutral = 3,
		ShortSell = 5,
	}
}
