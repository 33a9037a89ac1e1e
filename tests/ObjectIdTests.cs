/*
 * Checks the six-part object id: system, object type, customer, site, instance and item. The tests
 * cover its text forms and parsing, its insert tuple, its ordering, equality with nulls, and
 * hashing. They also cover the subsystem code derived from the system number and creation from
 * configuration elements. The last test adds an element id whose two extra numbers join equality
 * and ordering.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Extensions;
    using At.Soldera.Sms2.Shared.DynamicObjects.Subsystem;
    using At.Soldera.Sms2.Shared.Utils.Configuration;
    using Xunit;

    public class ObjectIdTests
    {
        private static SmsObjectId Camera()
        {
            return new SmsObjectId(10600001, 11, 1, 2, 3, "cam-7");
        }

        [Fact]
        public void IdPrintsItsPartsAndParsesBack()
        {
            var id = Camera();

            // ToString joins the parts with slashes and ToMvcString with hyphens. Parsing takes
            // the hyphen form inside braces by default, or any separator passed in, and throws
            // when there are too few parts.
            Assert.Equal("10600001/11/1/2/3/cam-7", id.ToString());
            Assert.Equal("10600001-11-1-2-3-cam-7", id.ToMvcString());
            Assert.Equal(id, "{10600001-11-1-2-3-cam-7}".ParseSmsObjectId());
            Assert.Equal(id, id.ToString().ParseSmsObjectId('/'));
            Assert.ThrowsAny<Exception>(() => "10600001-11-1".ParseSmsObjectId());
        }

        [Fact]
        public void InsertValueDoublesQuotesAndWritesNullItem()
        {
            var id = new SmsObjectId(10600001, 11, 1, 2, 3, "O'Brien");
            // The insert value is a tuple with the item in single quotes and each inner quote
            // doubled. A null item prints as the bare word null.
            Assert.Equal("(10600001, 11, 1, 2, 3, 'O''Brien')", id.ToInsertValue());
            Assert.Equal(new object[] { 10600001, 11, 1, 2, 3, "O'Brien" }, id.ToArray());

            id.Item = null;
            Assert.Equal("(10600001, 11, 1, 2, 3, null)", id.ToInsertValue());
        }

        [Fact]
        public void IdsOrderBySystemTypeItemInstanceSiteCustomer()
        {
            var id = Camera();
            // Parts are compared in the order system, object type, item, instance, site, customer.
            // Each line differs in the next part while the earlier parts tie. Later parts may
            // point the other way and still must not decide the order: instance 3 before 4 wins
            // although site 2 is above 0.
            Assert.True(id.CompareTo(new SmsObjectId(10600002, 1, 0, 0, 0, "a")) < 0);
            Assert.True(id.CompareTo(new SmsObjectId(10600001, 12, 0, 0, 0, "a")) < 0);
            Assert.True(id.CompareTo(new SmsObjectId(10600001, 11, 0, 0, 0, "cam-8")) < 0);
            Assert.True(id.CompareTo(new SmsObjectId(10600001, 11, 0, 0, 4, "cam-7")) < 0);
            Assert.True(id.CompareTo(new SmsObjectId(10600001, 11, 0, 3, 3, "cam-7")) < 0);
            Assert.True(id.CompareTo(new SmsObjectId(10600001, 11, 2, 2, 3, "cam-7")) < 0);
            Assert.Equal(0, id.CompareTo((object)Camera()));
            // Comparing with an object that is not an id throws ArgumentException.
            Assert.Throws<ArgumentException>(() => id.CompareTo((object)"cam-7"));
            // An id with a null item sorts before one with an item, whichever side the comparison
            // starts from.
            var noItem = new SmsObjectId { AddrSystem = 10600001, ObjectTypeId = 11 };
            Assert.True(noItem.CompareTo(id) < 0);
            Assert.True(id.CompareTo(noItem) > 0);
        }

        [Fact]
        public void EqualityHandlesNullAndHashesByParts()
        {
            SmsObjectId none = null;
            // == handles null on either side without throwing. Equal ids give equal hash codes.
            Assert.True(none == null);
            Assert.False(Camera() == none);
            Assert.False(none == Camera());
            Assert.True(Camera() != new SmsObjectId(10600001, 11, 1, 2, 4, "cam-7"));
            Assert.Equal(Camera().GetHashCode(), Camera().GetHashCode());
        }

        [Fact]
        public void SystemIsTheSubsystemCodeOfAddrSystem()
        {
            var id = Camera();
            // System is read from AddrSystem: 10600001 gives vendor 1, DigitalVideo and number 1.
            // Setting an Access code with number 5 rewrites AddrSystem to 10100005.
            Assert.Equal(1, id.System.Vendor.Value);
            Assert.Equal(SubsystemType.DigitalVideo, id.System.Type);
            Assert.Equal(1, id.System.Number);

            id.System = new SubsystemCode(SubsystemVendor.SOLDERA, SubsystemType.Access, 5);
            Assert.Equal(10100005, id.AddrSystem);
            // Assigning null to System throws ArgumentNullException, and setting AddrSystem
            // afterwards changes System back.
            Assert.Throws<ArgumentNullException>(() => id.System = null);

            id.AddrSystem = 10600001;
            Assert.Equal(SubsystemType.DigitalVideo, id.System.Type);
        }

        [Fact]
        public void IdIsMadeFromConfigurationElements()
        {
            var hi = new HiElement { SmsObjectId = new SmsObjectIdElement { Customer = 1, Site = 2 } };
            // Create takes customer and site from the configuration element and the other parts
            // from its arguments. The element constructor reads all six parts.
            Assert.Equal(Camera(), SmsObjectId.Create(hi, 10600001, 11, 3, "cam-7"));

            var element = new SmsObjectIdElement { System = 10600001, ObjectType = 11, Customer = 1, Site = 2, Instance = 3, Item = "cam-7" };
            Assert.Equal(Camera(), new SmsObjectId(element));
        }

        [Fact]
        public void ElementIdsCompareTheirGroupToo()
        {
            var id = new SmsElementObjectId(Camera(), 5, 6, "door", 1);
            // Element ids are equal when the base id and the first two numbers match, and the text
            // and last number do not matter. Ordering compares the first number, then the second.
            Assert.True(id.Equals(new SmsElementObjectId(Camera(), 5, 6, "other text", 2)));
            Assert.False(id.Equals(new SmsElementObjectId(Camera(), 5, 7)));
            Assert.False(id.Equals(new SmsElementObjectId(Camera(), 4, 6)));
            Assert.True(id.CompareTo(new SmsElementObjectId(Camera(), 6, 0)) < 0);
            Assert.True(id.CompareTo(new SmsElementObjectId(Camera(), 5, 7)) < 0);
            Assert.True(new SmsElementObjectId { AddrSystem = 10600001, ObjectTypeId = 11 }.CompareTo(id) < 0);

            // Through a base-typed reference, both == and Equals still see the different numbers,
            // so element ids are not compared by their base parts alone.
            SmsObjectId asBase = id;
            Assert.False(asBase == new SmsElementObjectId(Camera(), 4, 6));
            Assert.False(asBase.Equals((SmsObjectId)new SmsElementObjectId(Camera(), 4, 6)));
        }
    }
}
