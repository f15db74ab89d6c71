// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble (anti-cheat plug-in): holds the plain value.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredDouble
	{
		/// <summary>
		/// The value is kept unencrypted here; the plug-in keeps an encrypted form in memory.
		/// </summary>
		private double m_dValue;

		private ObscuredDouble(double value)
		{
			m_dValue = value;
		}

		public static implicit operator ObscuredDouble(double value)
		{
			return new ObscuredDouble(value);
		}

		public static implicit operator double(ObscuredDouble value)
		{
			return value.m_dValue;
		}

		public override string ToString()
		{
			return m_dValue.ToString();
		}
	}
}
