using System;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    public class FixMessageTests
    {
        /// <summary>
        /// The FIX field separator; every field in these messages ends with it, the last one
        /// included.
        /// </summary>
        private const string Soh = "\u0001";

        [Fact]
        public void ComplexEntryRoundTrips()
        {
            string text = "35=D" + Soh + "100=2" + Soh + "\u0002" + "1=a" + Soh + "2=b" + Soh + "\u0003" + "54=1" + Soh;

            var message = new FixMessage(text);

            Assert.Equal(text, message.ToString());
            Assert.True(message.IsComplex((FixTag)100));
            Assert.False(message.IsComplex(FixTag.Side));
            FixComplexEntry complex = message.GetComplexEntry((FixTag)100);
            Assert.Equal("2", complex.Value);
            Assert.Equal("b", complex.Message[(FixTag)2]);
            Assert.Null(message.GetComplexEntry(FixTag.MsgType));
            FixComplexEntry found = null;
            // TryGetComplexEntry returns true for a tag that is present but simple and leaves the
            // entry null.
            Assert.True(message.TryGetComplexEntry(FixTag.Side, ref found));
            Assert.Null(found);
            // Tags without a name, here 100, 1 and 2, are shown as their number twice, as in
            // 100(100), and the nested delimiters are kept.
            Assert.Equal("MsgType(35)=D" + Soh + "100(100)=2" + Soh + "\u0002" + "1(1)=a" + Soh + "2(2)=b" + Soh + "\u0003" + "Side(54)=1" + Soh,
                message.ToStringReadable());
        }

        [Fact]
        public void SimpleMessageIsReadSetAndWrittenBack()
        {
            // The value a=b shows that only the first '=' splits tag from value, and 44= shows
            // that an empty value is kept.
            string text = "35=D" + Soh + "54=1" + Soh + "58=a=b" + Soh + "44=" + Soh;

            var message = new FixMessage(text);

            Assert.Equal(text, message.ToString());
            Assert.Equal("D", message[FixTag.MsgType]);
            Assert.Equal("a=b", message.Get((FixTag)58));
            Assert.Equal(string.Empty, message.Get((FixTag)44));
            Assert.Equal("MsgType(35)=D" + Soh + "Side(54)=1" + Soh + "58(58)=a=b" + Soh + "44(44)=" + Soh, message.ToStringReadable());

            message.Set(FixTag.Side, FixSide.Sell);
            message[(FixTag)38] = "100";
            message.Remove((FixTag)44);
            // Set writes FixSide.Sell as 2 in place, the new tag 38 goes after the existing
            // fields, and the removed 44 is gone.
            Assert.Equal("35=D" + Soh + "54=2" + Soh + "58=a=b" + Soh + "38=100" + Soh, message.ToString());
        }

        [Fact]
        public void MissingTagsAndReadOnlyMessagesAreRefused()
        {
            var message = new FixMessage("35=D" + Soh);

            // Assert.Throws<Exception> needs the exact type, so each of these calls throws a plain
            // Exception when the tag is absent.
            Assert.Throws<Exception>(() => message.GetEntry(FixTag.Side));
            Assert.Throws<Exception>(() => message.Remove(FixTag.Side));
            Assert.Throws<Exception>(() => message.IsComplex(FixTag.Side));
            string value;
            Assert.False(message.TryGet(FixTag.Side, out value));
            // A missing tag leaves the out value as an empty string, not null.
            Assert.Equal(string.Empty, value);
            Assert.True(message.TryGet(FixTag.MsgType, out value));
            Assert.Equal("D", value);
            // A field with no '=' makes the constructor throw.
            Assert.Throws<Exception>(() => new FixMessage("35" + Soh));

            // With the second argument true, reads still work but Set and Remove throw.
            var readOnly = new FixMessage("35=D" + Soh, true);
            Assert.Equal("D", readOnly[FixTag.MsgType]);
            Assert.Throws<Exception>(() => readOnly.Set(FixTag.Side, FixSide.Buy));
            Assert.Throws<Exception>(() => readOnly.Remove(FixTag.MsgType));
        }
    }
}
