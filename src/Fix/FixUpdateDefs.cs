/*
 * Defines string constants for FIX messages: the Side values for buy and sell, and the message
 * type codes used when building or recognising messages. Because these are const, their values are
 * compiled into every caller. Changing one therefore needs those callers rebuilt.
 */
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	//**************************************************************************
	// FIX-Class for side definitions
	//**************************************************************************
	public static class FixSide
	{
		//---------------------------------
		public const string Buy  = "1";
		/// <summary>
		/// FixSide holds the strings "1" and "2" used in FIX messages, not the byte values of
		/// TradeDirection, so any conversion between the two must be done explicitly.
		/// </summary>
		public const string Sell = "2";
		//---------------------------------
	}

	//**************************************************************************
	// FIX-Class for message types
	//**************************************************************************
	public static class FixMsgType
	{
		/// <summary>
		/// MsgType values beginning with U fall in FIX's user-defined range. CapCheck and the two
		/// margined deposit types are therefore custom messages, not standard ones.
		/// </summary>
		public const string CapCheck                 = "UCAP";
		/// <summary>
		/// D is the standard FIX message type for a single new order.
		/// </summary>
		public const string NewOrderSingle           = "D";
		public const string MarginedDepositRequest   = "Utmsr";
     /// <summary>
     /// The response type is the request type with "p" appended, so the pair is matched by exact
     /// string and neither is a prefix test.
     /// </summary>
     public const string MarginedDepositResponse  = "Utmsrp";
	}
}
