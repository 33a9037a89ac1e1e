/*
 * Wraps the entry number of a scheduler load list so it can be serialized as a data contract and
 * passed on as one object.
 */
using System;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Base;
using log4net;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Scheduler
{
  [Serializable]
  [DataContract]
  public class SchedulerContext
  {
    [DataMember]
    public Int32 Entry { get; set; }
  
    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="entry">Entrypunkt</param>
    public SchedulerContext(Int32 entry)
    {
      Entry = entry;
    }

    public override String ToString()
    {
      // For example, entry 7 gives "E:7".
      return String.Format("E:{0}", Entry);
    }
  }
}
