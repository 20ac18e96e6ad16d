/*
 * Base for FIX entries: derived classes set the protected tag and value, either through the
 * two-argument constructor or directly after the parameterless one, and write themselves into a
 * StringBuilder in plain and readable form.
 */
using System.Text;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	/// <summary>
	/// One tag of a FixMessage and its value.
	/// </summary>
	public abstract class FixEntry
	{
		protected FixTag m_tag;
		protected string m_value;

		protected FixEntry()
		{
		}

		protected FixEntry(FixTag tag, string value)
		{
			m_tag = tag;
			m_value = value;
		}

		public FixTag Tag
		{
			get { return m_tag; }
		}

		public string Value
		{
			get { return m_value; }
		}

		public abstract void ToStringBuilder(StringBuilder sb);

		public abstract void ToStringBuilderReadable(StringBuilder sb);
	}
}
