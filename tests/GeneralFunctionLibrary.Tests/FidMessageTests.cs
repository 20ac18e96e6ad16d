/*
 * Builds FID message text from tag and value pairs and checks that FidMessage parses it, reads and
 * sets fields, and writes it back. It also checks that field names and tags convert both ways.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.Fid;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    public class FidMessageTests
    {
        /// <summary>
        /// The separator between every name and value, and the line end, used to build the expected
        /// texts.
        /// </summary>
        private const char Field = (char)0x1F;
        private const char End = (char)0x0A;

        /// <summary>
        /// Takes alternating FidTag and string arguments; Text(FidTag.epic, "VOD.L") gives epic's
        /// field name, the Field character, VOD.L and then End.
        /// </summary>
        private static string Text(params object[] tagsAndValues)
        {
            var parts = new List<string>();
            for (int i = 0; i < tagsAndValues.Length; i += 2)
            {
                parts.Add(FidMessage.FieldToString((FidTag)tagsAndValues[i]));
                parts.Add((string)tagsAndValues[i + 1]);
            }
            return string.Join(Field.ToString(), parts) + End;
        }

        [Fact]
        public void MessageIsParsedReadSetAndWrittenBackWithItsTypeFirst()
        {
            var message = new FidMessage(Text(FidTag.epic, "VOD.L", FidTag.message_type, "lvl1", FidTag.best_bid, "101.5"));

            Assert.Equal("VOD.L", message[FidTag.epic]);
            Assert.Equal("lvl1", message.Get(FidTag.message_type));
            Assert.True(message.ContainsKey(FidTag.best_bid));
            Assert.False(message.ContainsKey(FidTag.best_ask));
            string value;
            Assert.True(message.TryGet(FidTag.best_bid, out value));
            Assert.Equal("101.5", value);
            Assert.False(message.TryGet(FidTag.best_ask, out value));
            // The indexer returns null for an absent tag, where TryGet returns false.
            Assert.Null(message[FidTag.best_ask]);

            // Assigning an existing tag replaces its value in place, while Set on an absent tag
            // adds it at the end.
            message[FidTag.best_bid] = "102";
            message.Set(FidTag.best_ask, "103");

            // Written back, message_type comes first although it was parsed second, and the other
            // fields keep their order.
            Assert.Equal(Text(FidTag.message_type, "lvl1", FidTag.epic, "VOD.L", FidTag.best_bid, "102", FidTag.best_ask, "103"), message.ToString());
        }

        [Fact]
        public void FieldNamesAndTagsAreEachOthersInverse()
        {
            Assert.Equal("mtyp", FidMessage.FieldToString(FidTag.message_type));
            Assert.Equal(FidTag.message_type, FidMessage.StringToField("mtyp"));
            foreach (FidTag tag in new[] { FidTag.epic, FidTag.best_bid, FidTag.AC_EQUITY, FidTag.seqn })
                Assert.Equal(tag, FidMessage.StringToField(FidMessage.FieldToString(tag)));
            // An unknown field name throws IndexOutOfRangeException instead of returning a default
            // tag.
            Assert.Throws<IndexOutOfRangeException>(() => FidMessage.StringToField("abc"));
        }
    }
}
