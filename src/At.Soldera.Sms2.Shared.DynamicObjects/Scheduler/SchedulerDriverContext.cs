using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Utils;
using log4net;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Scheduler
{
  /// <summary>
  /// Identity is Owner plus UpdateType only. TimeStamp, EarliestBeginDate and DeviceSet are ignored
  /// by Equals, GetHashCode and CompareTo.
  /// </summary>
  [Serializable]
  [DataContract]
  public class SchedulerDriverContext : IEquatable<SchedulerDriverContext>, IComparable<SchedulerDriverContext>, IComparable
  {
    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public enum StatusUpdateType
    {
      /// <summary>
      /// wird von einem Driver in den Router integriert, um den Startzeitpunkt eines neuen MetaZyklus zu erhalten
      /// </summary>
      Synchronisation,
      /// <summary>
      /// wird von einem Driver in den Router integriert, um eine SSD-Anforderung zu stellen
      /// </summary>
      Request,

      LayerRequest,
    }
    
    #region data members
    #region TimeStamp
    [DataMember]
    public DateTimeWithTimeZoneInfo TimeStamp { get; private set; }
    #endregion

    #region Owner
    /// <summary>
    /// Owner der Anforderung
    /// </summary>
    [DataMember]
    public SmsObjectId Owner { get; private set; }
    #endregion

    #region DeviceSet
    /// <summary>
    /// Betroffenes DeviceSet 
    /// </summary>
    [DataMember]
    public Int32 DeviceSet { get; private set; }
    #endregion

    #region IsStatusSynchronisation
    /// <summary>
    /// Flag oder nicht, ob wir es mit einem Statusupdate, der zur Synchronisation erfolgt ist, zu tun haben 
    /// </summary>
    public Boolean IsStatusSynchronisation
    {
      get { return UpdateType == StatusUpdateType.Synchronisation; }
    }
    #endregion

    #region IsStatusRequest
    /// <summary>
    /// Flag oder nicht, ob es sich um ein Statusupdate, das zur Anforderung der nächsten SSD-Infos erfolgt
    /// </summary>
    public Boolean IsStatusRequest
    {
      get { return UpdateType == StatusUpdateType.Request; }
    }
    #endregion

    #region IsLayerStatusRequest
    /// <summary>
    /// Flag oder nicht, ob es sich um ein Statusupdate, das zur Anforderung der nächsten SSD-Infos erfolgt, handelt
    /// </summary>
    public Boolean IsLayerStatusRequest
    {
      get { return UpdateType == StatusUpdateType.LayerRequest; }
    }
    #endregion

    #region UpdateType
    /// <summary>
    /// UpdateType feeds Equals and GetHashCode. Changing it while the context sits in a hashed
    /// collection breaks lookups for that entry.
    /// </summary>
    [DataMember]
    public StatusUpdateType UpdateType { get; set; }
    #endregion
    #endregion

    #region Earliest Time SSD-Request
    /// <summary>
    /// liefert einen Timestamp, bei dem der früheste Zeitpunkt vom Router eingetragen wird
    /// </summary>
    [DataMember]
    public DateTimeWithTimeZoneInfo EarliestBeginDate { get; private set; }
    #endregion

    #region ctor
    /// <summary>
    /// Parametrized Constructor
    /// </summary>
    /// <param name="owner">SMS Object who owns this scheduler driver context</param>
    /// <param name="timeStamp">Timestamp when the Driver context was created</param>
    /// <param name="updateType">One of StatusUpdateType: Synchronisation, Request, LayerRequest</param>
    public SchedulerDriverContext(SmsObjectId owner, DateTimeWithTimeZoneInfo timeStamp, StatusUpdateType updateType=StatusUpdateType.Request, int deviceSet = -1)
    {
      Owner = owner;
      TimeStamp = timeStamp;
      // Without an explicit begin date, the request becomes usable as soon as its own timestamp is
      // reached.
      EarliestBeginDate = timeStamp;
      UpdateType = updateType;
      DeviceSet = deviceSet;
    }

    /// <summary>
    /// Parametrized Constructor
    /// </summary>
    /// <param name="owner">SMS Object who owns this scheduler driver context</param>
    /// <param name="timeStamp">Timestamp when the Driver context was created</param>
    /// <param name="deviceSet">Identifier for DeviceSet</param>
    public SchedulerDriverContext(SmsObjectId owner, DateTimeWithTimeZoneInfo timeStamp, int deviceSet)
      : this(owner, timeStamp, StatusUpdateType.Request, deviceSet)
    {
    }

    /// <summary>
    /// Parametrized Constructor
    /// </summary>
    /// <param name="owner">SMS Object who owns this scheduler driver context</param>
    /// <param name="timeStamp">Timestamp when the Driver context was created</param>
    /// <param name="earliestBeginDate">Earliest point in time at which the request may be used</param>
    /// <param name="updateType">One of StatusUpdateType: Synchronisation, Request, LayerRequest</param>
    public SchedulerDriverContext(SmsObjectId owner, DateTimeWithTimeZoneInfo timeStamp, DateTimeWithTimeZoneInfo earliestBeginDate, StatusUpdateType updateType = StatusUpdateType.Request, int deviceSet = -1)
    {
      Owner = owner;
      TimeStamp = timeStamp;
      EarliestBeginDate = earliestBeginDate;
      UpdateType = updateType;
      DeviceSet = deviceSet;
    }

    /// <summary>
    /// Parametrized Constructor
    /// </summary>
    /// <param name="owner">SMS Object who owns this scheduler driver context</param>
    /// <param name="timeStamp">Timestamp when the Driver context was created</param>
    /// <param name="earliestBeginDate">Earliest point in time at which the request may be used</param>
    /// <param name="deviceSet">Identifier for DeviceSet</param>
    public SchedulerDriverContext(SmsObjectId owner, DateTimeWithTimeZoneInfo timeStamp, DateTimeWithTimeZoneInfo earliestBeginDate, int deviceSet)
      : this(owner, timeStamp, earliestBeginDate, StatusUpdateType.Request, deviceSet)
    {
    }
    #endregion

    #region SchedulerRequestCanBeUsedNow
    /// <summary>
    /// This amounts to Now &gt;= EarliestBeginDate. Now is read separately for each comparison, so
    /// the two tests may see different instants.
    /// </summary>
    public Boolean SchedulerRequestCanBeUsedNow()
    {
      Logger.TraceFormat("SchedulerRequestCanBeUsedNow Now:{0} - Begin: {1}", DateTimeWithTimeZoneInfo.Now, EarliestBeginDate);
      if (DateTimeWithTimeZoneInfo.Now > EarliestBeginDate)
        return true;

      return (DateTimeWithTimeZoneInfo.Now == EarliestBeginDate);
    }

    #endregion

    #region Operator Overloading
    /// <summary>
    /// Two null references compare equal; a null and a non-null reference never do.
    /// </summary>
    public static Boolean operator ==(SchedulerDriverContext left, SchedulerDriverContext right)
    {
      if (ReferenceEquals(left, null))
        return ReferenceEquals(right, null);

      return left.Equals(right);
    }

    public static Boolean operator !=(SchedulerDriverContext left, SchedulerDriverContext right)
    {
      if (ReferenceEquals(left, null))
        return !ReferenceEquals(right, null);

      return !left.Equals(right);
    }
    #endregion

    #region IComparable<SchedulerDriverContext> implementation
    /// <summary>
    /// implements interface IComparable<SchedulerDriverContext>
    /// </summary>
    public Int32 CompareTo(SchedulerDriverContext obj)
    {
      // A context with an Owner sorts before null. One without an Owner ties with null.
      if (obj == null)
      {
        if (Owner == null)
          return 0;
        return -1;
      }

      // Contexts are ordered by Owner first, then by UpdateType in declaration order:
      // Synchronisation 0, Request 1, LayerRequest 2.
      var compRet = Comparer<SmsObjectId>.Default.Compare(Owner, obj.Owner);
      if (compRet == 0)
      {
        compRet = UpdateType.CompareTo(obj.UpdateType);
      }

      return compRet;
    }

    #endregion

    #region Implementation of IComparable

    public Int32 CompareTo(Object other)
    {
      var mObj = other as SchedulerDriverContext;

      // Any argument that is not a SchedulerDriverContext, including null, throws instead of being
      // ordered.
      if (mObj == null)
        throw new ArgumentException("Object is not a SchedulerDriverContext");

      return CompareTo(mObj);
    }

    #endregion

    #region Override ToString
    public override String ToString()
    {
      return String.Format("O:{0} T:{1} EarliestBeginDate:{2}", Owner, TimeStamp, EarliestBeginDate);
    }
    #endregion

    #region Override GetHashCode
    /// <summary>
    /// GetHashCode override
    /// </summary>
    /// <returns>Hash code for the object</returns>
    public override int GetHashCode()
    {
      // The hash must stay in step with Equals, so only Owner and UpdateType feed it. A null Owner
      // gives 0 for every UpdateType.
      if (Owner == null)
        return 0;

      return Hashing.Hash(Owner.System,
            Owner.Customer,
            Owner.Site,
            Owner.Instance,
            Owner.ObjectTypeId,
            Owner.Item,
            UpdateType
          );
    }
    #endregion

    #region Override Equals
    /// <summary>
    /// Equals override
    /// </summary>
    /// <returns>True if equal</returns>
    public Boolean Equals(SchedulerDriverContext otherobj)
    {
      if (ReferenceEquals(otherobj, null))
      {
        return false;
      }

      // Two contexts for different DeviceSets or begin dates still count as equal here.
      return Owner == otherobj.Owner && UpdateType == otherobj.UpdateType;
    }

    public override Boolean Equals(Object obj)
    {
      return Equals(obj as SchedulerDriverContext);
    }
    #endregion

    public Boolean EqualsContextOwner(SchedulerDriverContext otherContext)
    {
      // This is the same test as Equals(SchedulerDriverContext); it returns false for null.
      return otherContext != null && (Owner == otherContext.Owner && UpdateType == otherContext.UpdateType);
    }

  }
}
