// ReSharper disable once CheckNamespace
public static class CustomUtile
{
	/// <summary>
	/// Returns the value saved under the identifier if ES2 has that key, otherwise the given
	/// default.
	/// </summary>
	public static T ES2_Load<T>(string _identifier, T Value = default(T))
	{
		if (ES2.Exists(_identifier))
		{
			Value = ES2.Load<T>(_identifier);
		}
		return Value;
	}
}
