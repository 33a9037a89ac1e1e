/*
 * Bundles a downlink with an optional user comment and logbook comment. All three references are
 * set once in the constructor.
 */
using System;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;

namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
  public class DownlinkWithUserComment
  {
    public Downlink Downlink { get; private set; }

    public UserComment UserComment { get; private set; }

    public LogbookComment LogbookComment { get; private set; }

    public DownlinkWithUserComment(Downlink downlink, UserComment userComment, LogbookComment logbookComment)
    {
      Downlink = downlink;
      UserComment = userComment;
      LogbookComment = logbookComment;
    }

    public override String ToString()
    {
      // Downlink must not be null, or formatting throws. The two comments appear only as "yes" or
      // "no", depending on whether they are null.
      return string.Format("DLwUC <ObjId: {0} DS: {1} UC:{2} LBC:{3}>",
        Downlink.SmsObjectId,
        Downlink.DeviceSetState.DeviceSet,
        (UserComment == null) ? "no" : "yes",
        (LogbookComment == null) ? "no" : "yes");
    }
  }
}
