/*
 * Parses a delimited tag-value text into a dictionary of entries keyed by tag, lets callers read,
 * add, replace and remove entries, and writes them back out as text. Parse uses a plain split on
 * the U+0001 separator when the text holds no U+0002 marker, and otherwise hands off to
 * ParseComplex, which also cuts out nested blocks bounded by U+0002 and U+0003. Every write
 * through Set or Remove is refused once the read-only flag is on, and only a constructor can turn
 * that flag on, after parsing has finished.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
    public sealed class FixMessage : IL2Message
    {
        public IDictionary<FixTag, FixEntry> Entries { get { return m_entries; } }

        /// <summary>
        /// Holds at most one entry per tag; Entries hands out this same dictionary rather than a
        /// copy.
        /// </summary>
        readonly Dictionary<FixTag, FixEntry> m_entries = new Dictionary<FixTag, FixEntry>();
        private bool m_bReadOnly = false;


        public FixMessage()
        {
        }

        public bool ReadOnly { get { return m_bReadOnly; } }

        /// <summary>
        /// Parsing runs in the chained constructor before the flag is set, because Set throws once
        /// the message is read-only.
        /// </summary>
        public FixMessage(string fixMessage, bool bReadOnly)
            : this(fixMessage)
        {
            m_bReadOnly = bReadOnly;
        }

        public FixMessage(string fixMessage)
        {
            Parse(fixMessage);
        }


        public void Parse(string fixMessage)
        {
            int i = fixMessage.IndexOf('\u0002');

            if (i < 0)
            {
                // Each non-empty piece becomes a simple entry; empty pieces, such as the one after
                // a trailing separator, are skipped.
                string[] arrSplit = fixMessage.Split(new char[] {'\u0001'});

                int length = arrSplit.Length;
                try
                {
                    for (int counter = 0; counter < length; counter++)
                    {
                        string s = arrSplit[counter];


                        if (s.Length > 0)
                            Set(new FixSimpleEntry(s));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Logger.LogCritical("error building FixMessage : " + fixMessage, ex);
                    // The raw text is logged here, then the original exception is rethrown with
                    // its stack trace intact.
                    throw;
                }
            }
            else
            {
                ParseComplex(fixMessage);
            }
        }

        /// <summary>
        /// Walks the text field by field: the piece up to the next U+0001 is a simple field unless
        /// that separator is directly followed by U+0002, in which case the piece becomes the head
        /// of a complex entry whose body runs to the next U+0003. For a, U+0001, b, U+0001, U+0002,
        /// c, U+0003, the first pass stores simple a and moves to position 2; the second finds
        /// U+0002 after b, takes c as the body, stores a complex entry for b, and resumes after
        /// U+0003 at the end of the text.
        /// </summary>
        void ParseComplex(string message)
        {
            int pos = 0;
            while (pos < message.Length)
            {
                int index = message.IndexOf('\u0001', pos);
                // The last plain field may end the message without a separator.
                if (index < 0) index = message.Length;
                string simple = message.Substring(pos, index - pos);

                if (index < message.Length - 1 && message[index + 1] == '\u0002')
                {
                    int posComplex = index + 2;
                    int end = message.IndexOf('\u0003', posComplex);

                    // A block opened with U+0002 but never closed aborts the parse; entries set
                    // before this point stay in the dictionary.
                    if (end < 0)
                        throw new Exception("Separator DOWN found but there is no separator UP");

                    string complex = message.Substring(posComplex, end - posComplex);

                    FixComplexEntry entry = new FixComplexEntry(simple, complex);
                    Set(entry);

                    pos = end+1;
                }
                else
                {
                    FixSimpleEntry entry = new FixSimpleEntry(simple);
                    Set(entry);

                    pos = index+1;
                }
            }
        }

        public void Set(FixEntry entry)
        {
            if (ReadOnly)
            {
                throw new Exception("Object is readonly");
            }

            // The indexer replaces any entry already stored under the tag, so a tag repeated in
            // the text keeps its last value.
            m_entries[entry.Tag] = entry;

        }

        public void Set(FixTag tag, string value)
        {
            Set(new FixSimpleEntry(tag, value));
        }

        public FixEntry GetEntry(FixTag tag)
        {
            FixEntry entry;
            if (m_entries.TryGetValue(tag, out entry))
                return entry;

            // The whole message is serialized into the error text to show what was searched; the
            // tag is printed as its number.
            string fixMessage = this.ToString();

            throw new Exception(String.Format("Entry with tag \"{0}\" doesn't exist.\n {1}", (int) tag, fixMessage));
        }



        public FixComplexEntry GetComplexEntry(FixTag tag)
        {
            FixEntry entry;
            // Returns null when the tag exists but holds a simple entry; it throws only when the
            // tag is absent.
            if (m_entries.TryGetValue(tag, out entry))
                return entry as FixComplexEntry;

            string fixMessage = this.ToString();

            throw new Exception(String.Format("Entry with tag \"{0}\" doesn't exist.\n {1}", (int)tag, fixMessage));
        }

        public string Get(FixTag tag)
        {
            return GetEntry(tag).Value;
        }


        public string this[FixTag tag]
        {
            get
            {
                return Get(tag);
            }

            set
            {
                Set(tag, value);
            }
        }

        public bool Exists(FixTag tag)
        {
            return m_entries.ContainsKey(tag);
        }

        public bool TryGet(FixTag tag, out string value)
        {
            FixEntry entry;
            bool found = m_entries.TryGetValue(tag, out entry);
            // A missing tag yields an empty string rather than null, so callers rely on the return
            // value to detect absence.
            if (found)
                value = entry.Value;
            else
                value = string.Empty;

            return found;
        }

        public bool TryGet(FixTag tag, ref FixEntry entry)
        {
            return m_entries.TryGetValue(tag, out entry);
        }

        public bool TryGetComplexEntry(FixTag tag, ref FixComplexEntry entry)
        {
            FixEntry fixEntry;
            bool bGetValueSuccessful = m_entries.TryGetValue(tag, out fixEntry);
            
            // The result is true whenever the tag exists, even when the stored entry is simple and
            // entry therefore comes back null.
            entry = fixEntry as FixComplexEntry;

            return bGetValueSuccessful;
        }

        public bool TryRemove(FixTag tag)
        {
            // A read-only message keeps its entries, as in Remove, and reports false.
            return !ReadOnly && m_entries.Remove(tag);
        }

        /// <summary>
        /// Unlike TryRemove, this throws both for a read-only message and for an absent tag.
        /// </summary>
        public void Remove(FixTag tag)
        {
            if (ReadOnly)
            {
                throw new Exception("Object is readonly");
            }

            if (m_entries.ContainsKey(tag))
                m_entries.Remove(tag);
            else
                throw new Exception(String.Format("Entry with tag \"{0}\" doesn't exist.", (int)tag));
        }

        public bool IsComplex(FixTag tag)
        {
            // Throws through GetEntry when the tag is absent rather than returning false.
            return GetEntry(tag) as FixComplexEntry != null;
        }
        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();


            // Fields come out in the dictionary's enumeration order, and nothing is added between
            // entries here.
            foreach (KeyValuePair<FixTag, FixEntry> entry in m_entries)
                entry.Value.ToStringBuilder(sb);


            return sb.ToString();
        }

        public string ToStringReadable()
        {
            StringBuilder sb = new StringBuilder();


            // Same walk as ToString, using each entry's readable form instead.
            foreach (KeyValuePair<FixTag, FixEntry> entry in m_entries)
                entry.Value.ToStringBuilderReadable(sb);


            return sb.ToString();
        }
    }
}
