namespace CALRIRIX.GeneralFunctionLibrary.Fid
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Generic FIX/FID message.
	/// </summary>
	public sealed class FidMessage : IL2Message, IEnumerable<KeyValuePair<FidTag, string>>
	{
		/// <summary>
		/// Fields and values alternate, separated by 0x1F; 0x0A ends the message.
		/// </summary>
		private const char FIELD_SEPARATOR = (char)0x1F;
		private const char MESSAGE_SEPARATOR = (char)0x0A;
		private readonly HybridDictionary<FidTag, string> _tags = new HybridDictionary<FidTag, string>();

		public FidMessage()
		{
		}

		public FidMessage(string message)
		{
			ParseMessage(message);
		}

		/// <summary>
		/// Parse a FIX/FID string into this instance.
		/// </summary>
		/// <param name="message">FIX/FID string</param>
		private void ParseMessage(string message)
		{
			// Gives tag, value, tag, value. The trailing newline leaves an odd empty field that
			// the bound drops.
			var fields = message.Split(new[] { FIELD_SEPARATOR, MESSAGE_SEPARATOR });
			for (int i = 0, len = fields.Length - 1; i < len; i += 2)
			{
				// Empty tag slots are skipped along with their value; a tag seen twice makes Add
				// throw.
				if (!String.IsNullOrEmpty(fields[i]))
				{
					_tags.Add(StringToField(fields[i]), fields[i + 1]);
				}
			}
		}

		/// <summary>
		/// Check if the collection contains the specified FIX/FID tag.
		/// </summary>
		/// <param name="field">FIX/FID tag</param>
		/// <returns>True if the message has the specified tag</returns>
		public bool ContainsKey(FidTag field)
		{
			return _tags.ContainsKey(field);
		}

		/// <summary>
		/// Get the value of the specified FIX/FID tag.
		/// </summary>
		/// <param name="field">FIX/FID tag to retrieve</param>
		/// <returns>Value of the supplied tag</returns>
		public string this[FidTag field]
		{
			get { return Get(field); }
			set { Set(field, value); }
		}

		/// <summary>
		/// Get the value of the specified FIX/FID tag.
		/// </summary>
		/// <param name="field">FIX/FID tag to retrieve</param>
		/// <returns>Value of the supplied tag</returns>
		public string Get(FidTag field)
		{
			return _tags[field];
		}

		/// <summary>
		/// Try and get the value of the specified FIX/FID tag.
		/// This guards against possible exceptions if the FIX/FID tag is missing.
		/// </summary>
		/// <param name="field">FIX/FID tag to retrieve</param>
		/// <param name="value">Out parameter that will have the value of the FIX/FID tag if missing</param>
		/// <returns>False if the tag does not exist</returns>
		public bool TryGet(FidTag field, out string value)
		{
			return _tags.TryGetValue(field, out value);
		}

		/// <summary>
		/// Set the value of the supplied FIX/FID tag
		/// </summary>
		/// <remarks>
		/// If the tag does not exist in the message it will be created on the fly.
		/// </remarks>
		/// <param name="field">FIX/FID tag</param>
		/// <param name="value">Value to set for the specified FIX/FID tag</param>
		public void Set(FidTag field, string value)
		{
			_tags[field] = value;
		}

		/// <summary>
		/// Create a string representation of the FIX/FID message that can
		/// be sent to Sirius.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The message type is always written first, and it must be present or the indexer
			// throws.
			var sb = new StringBuilder(FieldToString(FidTag.message_type));
			sb.Append(FIELD_SEPARATOR);
			sb.Append(_tags[FidTag.message_type]);

			foreach (var o in _tags)
			{
				if (o.Key != FidTag.message_type)
				{
					sb.Append(FIELD_SEPARATOR);
					sb.Append(FieldToString(o.Key));
					sb.Append(FIELD_SEPARATOR);
					sb.Append(o.Value);
				}
			}
			sb.Append(MESSAGE_SEPARATOR);

			return sb.ToString();
		}

		/// <summary>
		/// Convert a FID tag to it's corresponding string representation
		/// </summary>
		/// <param name="field">FIX/FID tag to convert</param>
		/// <returns>String version of FIX/FID tag</returns>
		public static string FieldToString(FidTag field)
		{
			// A tag packs four ASCII chars into an int, low byte first; for example "ABCD" becomes
			// 0x44434241.
			UInt32 intRepOfField = (UInt32)(field);
			return Encoding.ASCII.GetString(
				new byte[] {
					(byte)((intRepOfField >> 0) & 0xff),
					(byte)((intRepOfField >> 8) & 0xff),
					(byte)((intRepOfField >> 16) & 0xff),
					(byte)((intRepOfField >> 24) & 0xff) });
		}

		/// <summary>
		/// Convert a string to the matching FIX/FID tag
		/// </summary>
		/// <param name="value">String representation of a FIX/FID tag</param>
		/// <returns>FIX/FID tag</returns>
		public static FidTag StringToField(string value)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(value);
			// Needs at least four bytes; a shorter string throws IndexOutOfRangeException, and
			// characters past the fourth are ignored.
			return (FidTag)((bytes[3] << 24) | (bytes[2] << 16) | (bytes[1] << 8) | bytes[0]);
		}

		/// <summary>
		/// Returns an enumerator that iterators through the message. 
		/// </summary>
		/// <returns>An enumerator that can be used to iterate the message.</returns>
		public IEnumerator<KeyValuePair<FidTag, string>> GetEnumerator()
		{
			return _tags.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _tags.GetEnumerator();
		}
	}
}
