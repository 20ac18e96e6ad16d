/*
 * Declares FidTag, a table of named int codes. It covers message kinds such as snapshot responses
 * and level 1 and level 2 updates, then market data and strategy fields, then account figures
 * prefixed AC_. Code holding a field code can cast it to FidTag and compare it against these
 * names. Any int still casts, even one not listed, but Enum.IsDefined returns false for values
 * that have no member.
 */
namespace CALRIRIX.GeneralFunctionLibrary.Fid
{
	//**************************************************************************
	// Tag enumeration
	//**************************************************************************
	public enum FidTag:int
	{
		/// <summary>
		/// Deleted has the only small value; every other member here has a large code, so none can
		/// clash with it.
		/// </summary>
		deleted = 1,
		snapshot_response = 1886614131,
 		level2_update = 846620012,
		level1_update = 829842796,
		trade_snapshot_response = 1920168564,
		sec_stat_msg = 1836279155,
		sec_stat_upd = 1970496883,
		lvl1_snapshot_response = 1886597484,

		// Strategy tags 
		best_bid_vol = 1819697762,
		best_ask_vol = 1819697506,
		best_bid = 1684628066,
		best_ask = 1802723682,
		last_price_net_change_on_day = 1751348334,
		adjusted_closing_price = 1818453089,
		mid_price = 1885628781,
		SETS_trade_high = 1751607411,
		SETS_trade_low = 2003790952,
		trade_high = 1751607656,
		trade_low = 2003790964,
		/// <summary>
		/// Trade_time and time share one value, so they are aliases. A FidTag holding it equals
		/// both names, Enum.ToString may print either, and a switch cannot list both as case
		/// labels.
		/// </summary>
		trade_time = 1701669236,
		best_price_indicator = 1852405872,
		SETS_trade_high_diff = 1684567155,
		SETS_trade_low_diff = 1684829299,
		trad_ses_msg = 1836282484,
		trad_ses_stat = 1936945780,
		closing_price = 1668444259,
		opening_price = 1668444271,
		implied_best_bid_vol = 1986159209,
		implied_best_ask_vol = 1986093673,
		non_controlled_risk_deal_flag = 1717858926,
		controlled_risk_deal_flag = 1717858915,
		update_time = 1836344437,
		implied_best_bid = 1885495913,
		implied_best_ask = 1885430377,
		controlled_best_bid = 1684169315,
		controlled_best_ask = 1801544291,
		total_traded_volume = 1819702388,
		published_spread = 1886614896,
		period = 1685218672,
		period_format = 1717858928,
		market_maker_ask = 1635019629,
		market_maker_bid = 1651796845,
		trade_id = 1684632180,
		last_traded_price = 1701082220,
		last_trade_volume = 1819702380,
		/// <summary>
		/// Date_closing_price and date_opening_price have the same values as DateClosingPrice and
		/// DateOpeningPrice below, so each pair is interchangeable.
		/// </summary>
		date_closing_price = 1668309860,
      date_opening_price = 1668312932,
		DecimalPlacesFactor = 1919316068,
		side = 1701079411,
		order_id = 1684628591,
		market_maker = 1836346221,
		price = 1701016176,
		volume = 1970040694,
		position = 1769172848,
		/// <summary>
		/// This is the same value as trade_time, so comparing against either name matches the same
		/// code.
		/// </summary>
		time = 1701669236,
		price_change_indicator = 1684957552,
		quote_state = 1635021681,
		seqn = 1313949011,
		DepthStyle = 1819571044,
		bid_depth = 1684302178,
		ask_depth = 1684763489,
		bid_depth_alt = 1684300401,
		ask_depth_alt = 1684758897,
		VWAP = 1885435766,
		percentage_net_change = 1751346800,
		version = 1936876918,
		can_exec = 2019913315,
		/// <summary>
		/// SETS_volume has the same value as Volume further down, so the two cannot be told apart
		/// once held as an int.
		/// </summary>
		SETS_volume = 1819244136,
		base_price = 2020632674,
		message_type = 1887007853,
		epic = 1667854437,
		trade_today_flg = 1685353076,
		trade_idx1 = 828666484,
		trade_idx2 = 845443700,
		control_id = 1684632675,
		trade_snapshot_request = 1903391348,
		trade_date = 1702125924,
		trade_type = 1887007860,
		trade_list = 1936487028,
		trade_venue = 1970169206,
		scale_factor = 1717793647,
		internal_scaling_factor = 1717793641,
		timestamp = 1953720692,
		l2_market_status = 1937009517,
		l2_market_tradeatlast = 1668637048,
		match_price = 1886675309,
		surplus_volume = 1819702643,
		auction_price = 1885566305,
		auction_volume = 1819697513,
		/// <summary>
		/// SellVolume and BuyVolume differ from each other and from Volume. Of this trio, only
		/// Volume duplicates another member.
		/// </summary>
		SellVolume = 1819244129,
		BuyVolume = 1819244130,
		/// <summary>
		/// Volume and volume differ only by case and carry different codes. C# names are
		/// case-sensitive, so both exist, and picking the wrong one silently matches a different
		/// field.
		/// </summary>
		Volume = 1819244136, 
		DateClosingPrice = 1668309860,
		DateOpeningPrice = 1668312932,
		AC_PNL_CONTROLLED = 1668050544,
		AC_PNL_NON_CONTROLLED = 1668181616,
		AC_DEPOSIT_CONTROLLED = 1668310372,
		AC_DEPOSIT_NON_CONTROLLED = 1668182115,
		AC_AVAILABLE_BALANCE = 1818321505,
		AC_CASH_BALANCES = 1752392035,
		AC_CASH_IN_TRANSIT = 1953392995,
		AC_AVAILABLE_TO_WITHDRAW_ACCOUNT_CURRENCY = 1667331937,
		AC_AVAILABLE_TO_WITHDRAW_TOTAL = 1953985633,
		AC_TOTAL_AMOUNT_DU = 1969512820,
		AC_TOTAL_SURPLUS_DEFICIT = 1717859188,
		AC_TOTAL_DEPOSIT = 1685352308,
		AC_TOTAL_PNL = 1819177076,
		AC_EQUITY = 2037674341,
		AC_EQUITY_PCT = 1668313445,
		AC_AVAILABLE_CASH = 1668052577,
		AC_COLLATERAL = 1819045731,
		AC_TOTAL_GAIN_LOSS = 1818719348,
		AC_USED_MARGIN = 1919775605,
		AC_USED_MARGIN_PCT = 1668312437,
		AC_AVAILABLE_MARGIN = 1835824737,
		AC_AVAILABLE_MARGIN_PCT = 1668312417,
		AC_UNSETTLED_CREDIT = 1919118965,
		AC_UNSETTLED_DEBIT = 1650749045,
		AC_VALUE_OF_HOLDINGS = 1751933302,
		/// <summary>
		/// CLEAR_DEPTH and ADF_COL_1 follow the account block without the AC_ prefix, so any filter
		/// that selects account fields by name prefix leaves them out.
		/// </summary>
		CLEAR_DEPTH = 1718773094,
		ADF_COL_1 = 1667527284
	}
}
