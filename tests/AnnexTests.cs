namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using At.Soldera.Sms2.Shared.DynamicObjects.Annexes;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using Xunit;

    public class AnnexTests
    {
        [Fact]
        public void SmsObjectIdComesBackFromTheAnnexXml()
        {
            var camera = new SmsObjectId(10600001, 11, 1, 2, 3, "cam-7");
            var annex = Annex.Create("annex");
            annex.AddSmsObjectId("alarm.source", camera);

            var readBack = Annex.FromXmlString(annex.ToXmlString()).GetSmsObjectId("alarm.source");

            Assert.Equal(camera, readBack);
        }
    }
}
