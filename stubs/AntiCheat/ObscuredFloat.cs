// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat (anti-cheat plug-in): holds the plain value.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat
	{
		/// <summary>
		/// The value is kept unencrypted here; the plug-in keeps an encrypted form in memory.
		/// </summary>
		private float m_fValue;

		private ObscuredFloat(float value)
		{
			m_fValue = value;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.m_fValue;
		}

		public string ToString(string format)
		{
			return m_fValue.ToString(format);
		}

		public override string ToString()
		{
			return m_fValue.ToString();
		}
	}
}
