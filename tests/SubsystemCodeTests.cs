/*
 * Checks SubsystemCode, whose integer Value packs a vendor, a type and a number. For example,
 * vendor 1, DigitalVideo (6) and number 1 give 1×10000000 + 6×100000 + 1 = 10600001. The tests
 * also cover the padded and short text forms, parsing the short form, clamping the number, and
 * recomputing Value when a part changes. They also check SubsystemVendor's allowed range, its
 * printing and its ordering.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using At.Soldera.Sms2.Shared.DynamicObjects.Subsystem;
    using Xunit;

    public class SubsystemCodeTests
    {
        [Fact]
        public void CodeIsVendorTypeAndNumber()
        {
            var code = new SubsystemCode(SubsystemVendor.SOLDERA, SubsystemType.DigitalVideo, 1);

            Assert.Equal(10600001, code.Value);
            // ToString pads the parts to 2, 2 and 5 digits, while CodeShort drops the padding.
            Assert.Equal("01-06-00001", code.ToString());
            Assert.Equal("1-6-1", code.CodeShort);
            Assert.Equal(code, SubsystemCode.FromCodeShort("1-6-1"));
        }

        [Fact]
        public void BadShortCodeGivesEmpty()
        {
            // An unparsable short code returns the shared EMPTY instance itself, not a new empty
            // code.
            Assert.Same(SubsystemCode.EMPTY, SubsystemCode.FromCodeShort("door"));
        }

        [Fact]
        public void NumberIsClampedTo99999()
        {
            // 123456 does not fit the five number digits, so it is capped at 99999.
            Assert.Equal(99999, new SubsystemCode(SubsystemVendor.SOLDERA, SubsystemType.Access, 123456).Number);
        }

        [Fact]
        public void CodeFromItsValueReadsItsPartsAndRecomputesOnChange()
        {
            var code = new SubsystemCode(10600001);
            Assert.Equal(1, code.Vendor.Value);
            Assert.Equal(SubsystemType.DigitalVideo, code.Type);
            Assert.Equal(1, code.Number);

            // Each setter recomputes Value. Number 42 gives 10600042, Access (type 1) gives
            // 10100042, and vendor 2 gives 20100042.
            code.Number = 42;
            Assert.Equal(10600042, code.Value);
            code.Type = SubsystemType.Access;
            Assert.Equal(10100042, code.Value);
            code.Vendor = new SubsystemVendor(2, "x");
            Assert.Equal(20100042, code.Value);

            // Vendor is set by the initializer after the constructor has split the value, and the
            // type and number are kept.
            var fresh = new SubsystemCode(10600001) { Vendor = new SubsystemVendor(2, "x") };
            Assert.Equal(20600001, fresh.Value);
        }

        [Fact]
        public void VendorIsRefusedOutside0To99()
        {
            // A vendor value must fit two digits, so 100 and -1 are refused.
            Assert.Throws<ArgumentException>(() => new SubsystemVendor(100, "x"));
            Assert.Throws<ArgumentException>(() => new SubsystemVendor(-1, "x"));
        }

        [Fact]
        public void VendorsPrintAndOrderByValueThenName()
        {
            Assert.Equal("01-SOLDERA", SubsystemVendor.SOLDERA.ToString());
            Assert.Equal("0-", SubsystemVendor.EMPTY.ToString());
            // Vendors compare by value first, and by name only when the values are equal.
            Assert.True(SubsystemVendor.EMPTY.CompareTo(SubsystemVendor.SOLDERA) < 0);
            Assert.True(new SubsystemVendor(1, "A").CompareTo(new SubsystemVendor(1, "B")) < 0);
        }
    }
}
