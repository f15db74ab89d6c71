// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredString (anti-cheat plug-in): holds the plain value.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		/// <summary>
		/// The string is kept as it is here; the plug-in keeps an encrypted form in memory.
		/// </summary>
		private readonly string m_sValue;

		private ObscuredString(string value)
		{
			m_sValue = value;
		}

		public static implicit operator ObscuredString(string value)
		{
			return value == null ? null : new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString value)
		{
			return value == null ? null : value.m_sValue;
		}

		public override string ToString()
		{
			return m_sValue;
		}
	}
}
