using System.Text;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	/// <summary>
	/// A tag=value entry followed by a nested message between STX and ETX.
	/// </summary>
	public sealed class FixComplexEntry : FixEntry
	{
		private readonly FixSimpleEntry m_header;
		private readonly FixMessage m_message;

		/// <summary>
		/// Parses the header once and hands it on, so the base tag and value and the written header
		/// come from one object.
		/// </summary>
		public FixComplexEntry(string simple, string complex)
			: this(new FixSimpleEntry(simple), complex)
		{
		}

		private FixComplexEntry(FixSimpleEntry header, string complex)
			: base(header.Tag, header.Value)
		{
			m_header = header;
			m_message = new FixMessage(complex);
		}

		/// <summary>
		/// The nested message.
		/// </summary>
		public FixMessage Message
		{
			get { return m_message; }
		}

		public override void ToStringBuilder(StringBuilder sb)
		{
			m_header.ToStringBuilder(sb);
			sb.Append('\u0002').Append(m_message.ToString()).Append('\u0003');
		}

		public override void ToStringBuilderReadable(StringBuilder sb)
		{
			m_header.ToStringBuilderReadable(sb);
			sb.Append('\u0002').Append(m_message.ToStringReadable()).Append('\u0003');
		}
	}
}
