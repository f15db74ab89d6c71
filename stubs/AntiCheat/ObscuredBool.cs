// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredBool (anti-cheat plug-in): holds the plain value.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredBool
	{
		/// <summary>
		/// The value is kept unencrypted here; the plug-in keeps an encrypted form in memory.
		/// </summary>
		private bool m_isValue;

		private ObscuredBool(bool value)
		{
			m_isValue = value;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value.m_isValue;
		}

		public override string ToString()
		{
			return m_isValue.ToString();
		}
	}
}
