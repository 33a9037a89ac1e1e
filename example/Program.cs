/*
 * Builds a set-state uplink for one camera, stores it in an annex under a named event key, then
 * writes the annex to XML and parses it back to read that event again.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Example
{
    using System;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Annexes;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;

    /// <summary>
    /// Puts an uplink of a camera into an annex and reads it back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var camera = new SmsObjectId(10600001, 11, 1, 2, 3, "cam-7");
            var uplink = new Uplink
            {
                SmsObjectId = camera,
                DeviceSetState = new DeviceSetState(0, MetaStatusBits.None, new MessageCode(1000, 10, 1), new InitiationData(camera))
            };
            uplink.DeviceSetState.AssignNewEventId(1, 2);

            var annex = Annex.Create("annex");
            // The key given here must match the one passed to GetEvent below.
            annex.AddEvent("alarm.event", uplink);

            // Reads from an annex rebuilt from the XML string, not from the annex in memory, so
            // the result shows what the XML round trip preserved.
            var readBack = Annex.FromXmlString(annex.ToXmlString()).GetEvent("alarm.event");

            Console.WriteLine(annex.ToXmlString());
            Console.WriteLine(readBack);
        }
    }
}
