/*
 * Checks message codes. The category puts a code in the state changing, non state changing, uplink
 * or downlink band. Other tests cover how codes order, how the extended code carries and reparses
 * its annex, how meta status bits print in hex and bit form, and the printed form of an
 * Sms1EventCode.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using Xunit;

    public class MessageCodeTests
    {
        [Fact]
        public void CodesAreClassifiedByCategory()
        {
            // The bands follow the category: below 10000 is state changing, 10000 to 99999 non
            // state changing, 100000 a downlink, and 150000 an uplink.
            Assert.True(new MessageCode(9999, 1, 1).IsStateChanging);
            Assert.False(new MessageCode(9999, 1, 1).IsNonStateChanging);
            Assert.True(new MessageCode(10000, 1, 1).IsNonStateChanging);
            Assert.True(new MessageCode(99999, 1, 1).IsNonStateChanging);
            Assert.False(new MessageCode(100000, 1, 1).IsNonStateChanging);
            Assert.True(new MessageCode(100000, 1, 1).IsDownlink);
            // The two-argument constructor sets category 200000, which makes the code a downlink.
            Assert.True(new MessageCode(5, 1).IsDownlink);
            Assert.Equal(200000, new MessageCode(5, 1).Category);
            Assert.True(new MessageCode(150000, 1, 1).IsUplink);
            // Empty is the code with every part -1.
            Assert.Equal(new MessageCode(-1, -1, -1), MessageCode.Empty);
        }

        [Fact]
        public void CodesOrderByFunctionStatusCategory()
        {
            var code = new MessageCode(9, 5, 5);
            // Function is compared first, then status, then category. (9,5,5) sorts before (1,6,0)
            // on function, before (1,5,6) on status and before (10,5,5) on category.
            Assert.True(code.CompareTo(new MessageCode(1, 6, 0)) < 0);
            Assert.True(code.CompareTo(new MessageCode(1, 5, 6)) < 0);
            Assert.True(code.CompareTo(new MessageCode(10, 5, 5)) < 0);
            Assert.Throws<ArgumentException>(() => ((IComparable)code).CompareTo("9/5/5"));
        }

        [Fact]
        public void ExtendedCodeCarriesItsAnnex()
        {
            var code = new MessageCodeExtended(1000, 10, 1, "<annex><zone>3</zone></annex>");

            Assert.Equal(3, code.Annex.GetAnnexValue<int>("zone"));
            // ToString joins category, function, status and the annex text with slashes.
            Assert.Equal("1000/10/1/<annex><zone>3</zone></annex>", code.ToString());
            // The annex text takes part in equality and ordering: the zone 3 annex sorts before
            // the zone 4 one.
            Assert.NotEqual(code, new MessageCodeExtended(1000, 10, 1, "<annex><zone>4</zone></annex>"));
            Assert.Equal(code, new MessageCodeExtended(code));
            Assert.True(code.CompareTo(new MessageCodeExtended(1000, 10, 1, "<annex><zone>4</zone></annex>")) < 0);
            // Setting AnnexXmlValue reparses the annex, so the zone read becomes 5.
            code.AnnexXmlValue = "<annex><zone>5</zone></annex>";
            Assert.Equal(5, code.Annex.GetAnnexValue<int>("zone"));
        }

        [Fact]
        public void MetaStatusBitsPrintAsHexAndBits()
        {
            var bits = MetaStatusBits.StatusUpdate | MetaStatusBits.EventSeen;

            // StatusUpdate|EventSeen prints as sixteen hex digits, or as 64 bits in eight groups
            // of eight separated by hyphens.
            Assert.Equal("0000000100000001", bits.ToHexString());
            Assert.Equal("00000000-00000000-00000000-00000001-00000000-00000000-00000000-00000001", bits.ToBitString());
        }

        [Fact]
        public void Sms1EventCodePrintsItsParts()
        {
            // Prints the three numbers separated by slashes, then a hyphen and the text.
            Assert.Equal("3/4/5-<a/>", new Sms1EventCode(3, 4, 5, "<a/>").ToString());
        }
    }
}
