using System;
using System.Text;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	public sealed class FixSimpleEntry : FixEntry
	{
		public FixSimpleEntry(FixTag tag, string value) : base(tag, value)
		{
		}

		public FixSimpleEntry(string fixMessage)
		{
			int separatorIndex = fixMessage.IndexOf('=');
			if (separatorIndex < 0)
			{
				throw new Exception("Equal sign not found.");
			}
			this.m_tag = (FixTag)uint.Parse(fixMessage.Substring(0, separatorIndex));
			// A trailing equal sign, as in "35=", yields an empty value.
			if (separatorIndex == fixMessage.Length - 1)
			{
				this.m_value = string.Empty;
				return;
			}
			this.m_value = fixMessage.Substring(separatorIndex + 1);
		}

		public override void ToStringBuilder(StringBuilder sb)
		{
			sb.Append(string.Format("{0}={1}{2}", (int)this.m_tag, this.m_value, '\u0001'));
		}

		public override void ToStringBuilderReadable(StringBuilder sb)
		{
			sb.Append(string.Format("{0}({1})={2}{3}", this.m_tag, (int)this.m_tag, this.m_value, '\u0001'));
		}

		public override string ToString()
		{
			return this.Value;
		}
	}
}
