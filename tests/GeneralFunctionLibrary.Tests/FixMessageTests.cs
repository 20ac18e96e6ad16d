using System;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    public class FixMessageTests
    {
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
            Assert.True(message.TryGetComplexEntry(FixTag.Side, ref found));
            Assert.Null(found);
            Assert.Equal("MsgType(35)=D" + Soh + "100(100)=2" + Soh + "\u0002" + "1(1)=a" + Soh + "2(2)=b" + Soh + "\u0003" + "Side(54)=1" + Soh,
                message.ToStringReadable());
        }
    }
}
