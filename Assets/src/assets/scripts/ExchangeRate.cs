// Store currency of the price list and its rate to US dollars (revenue in analytics)
public static class ExchangeRate
{
	public static bool rate_set, code_set;
	public static float rate;
	public static string currency_code;

	public static void Init(string currencyCode)
	{
		currency_code = currencyCode;
		// A null or empty code leaves code_set false; the rate is 1 only for "USD", otherwise 0.
		code_set = !string.IsNullOrEmpty(currencyCode);
		// no rate source offline: only dollars are known
		rate_set = currencyCode == "USD";
		rate = rate_set ? 1f : 0f;
	}
}
