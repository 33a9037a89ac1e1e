/*
 * Adds a user comment and a logbook comment to a copied downlink. Both comments are read-only
 * after construction.
 */
using System.Diagnostics.CodeAnalysis;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Utils;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
  public class DownlinkWithComment : Downlink
  {
    public UserComment UserComment { get; private set; }
    public LogbookComment LogbookComment { get; private set; }

    public DownlinkWithComment(Downlink downlink, UserComment userComment, LogbookComment logbookComment)
      : base(downlink)
    {
      // The comment objects are kept as references; only the downlink part is copied by the base
      // constructor.
      this.UserComment = userComment;
      this.LogbookComment = logbookComment;
    }
  }
}
