// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt (anti-cheat plug-in): holds the plain value.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		/// <summary>
		/// The value is kept unencrypted here, and ++ and -- work on it directly; the plug-in keeps
		/// an encrypted form.
		/// </summary>
		private int m_nValue;

		private ObscuredInt(int value)
		{
			m_nValue = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.m_nValue;
		}

		public static ObscuredInt operator ++(ObscuredInt value)
		{
			return new ObscuredInt(value.m_nValue + 1);
		}

		public static ObscuredInt operator --(ObscuredInt value)
		{
			return new ObscuredInt(value.m_nValue - 1);
		}

		public string ToString(string format)
		{
			return m_nValue.ToString(format);
		}

		public override string ToString()
		{
			return m_nValue.ToString();
		}
	}
}
