/*
 * Declares general-purpose delegate types. There are fixed-type callbacks and sender-first event
 * handlers for bool, double, object and string, and a callback for double-clicking a price
 * control. There are also generic void callbacks taking one to five arguments, and generic
 * returning callbacks taking zero to two.
 */
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.GeneralFunctionLibrary.Delegates
{
	public delegate void BoolDelegate(bool param);
	/// <summary>
	/// The EventHandler forms put the sender first, like the .NET event pattern, but pass a plain
	/// value where that pattern would pass an EventArgs.
	/// </summary>
	public delegate void BoolEventHandler(object sender, bool e);
	public delegate void DoubleDelegate(double param);
	public delegate void DoubleEventHandler(object sender, double e);
	public delegate void ObjectDelegate(object param);
	public delegate void ObjectEventHandler(object sender, object e);
	public delegate void StringDelegate(string param);
	public delegate void StringEventHandler(object sender, string e);

	/// <summary>
	/// Volume is typed as object, so a handler must cast it to whatever numeric type the raiser
	/// supplied.
	/// </summary>
	public delegate void OnDoubleClickedPriceControl(double price, object volume, TradeDirection direction);

	/// <summary>
	/// The returning delegates take the return type as the last type parameter, so
	/// ReturnSingleParamDelegate&lt;string, int&gt; maps a string to an int.
	/// </summary>
	public delegate T ReturnDelegate<T>();
	public delegate ReturnType ReturnSingleParamDelegate<ParamType, ReturnType>(ParamType param);
	public delegate ReturnType ReturnTwoParamsDelegate<ParamType1, ParamType2, ReturnType>(ParamType1 param1, ParamType2 param2);

	public delegate void SingleParamDelegate<T>(T param);
	/// <summary>
	/// This is the generic counterpart of the fixed-type EventHandler delegates above.
	/// </summary>
	public delegate void SingleParamEventDelegate<T>(object sender, T e);
	public delegate void TwoParamsDelegate<T1, T2>(T1 param1, T2 param2);
	public delegate void ThreeParamsDelegate<T1, T2, T3>(T1 param1, T2 param2, T3 param3);
	public delegate void FourParamsDelegate<T1, T2, T3, T4>(T1 param1, T2 param2, T3 param3, T4 param4);
	public delegate void FiveParamsDelegate<T1, T2, T3, T4, T5>(T1 param1, T2 param2, T3 param3, T4 param4, T5 param5);
}
