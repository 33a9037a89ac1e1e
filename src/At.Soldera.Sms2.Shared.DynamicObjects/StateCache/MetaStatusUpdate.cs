/*
 * Describes a change of meta status bits for one device set, given as a set mask and a reset mask.
 * The target is either the objects matched by a filter or a single object together with an event.
 * The two constructors fill mutually exclusive groups: the filter form leaves ObjectId and EventId
 * null, and the object form leaves both filter strings and both parameter arrays null.
 */
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;

namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{

  public class MetaStatusUpdate
  {
    public SmsObjectId ObjectId { get; private set; }

    public string Filter { get; private set; }

    public string FilterAddOn { get; private set; }

    public EventId EventId { get; private set; }

    /// <summary>
    /// Passed together with Filter and null in the single-object form.
    /// </summary>
    public object[] Parameters { get; private set; }

    public object[] ParametersAddOn { get; private set; }

    /// <summary>
    /// The single-object constructor always sets this to true.
    /// </summary>
    public bool FilterOperationAnd { get; private set; }

    public int DeviceSet { get; private set; }

    public MetaStatusBits SetMask { get; private set; }

    public MetaStatusBits ResetMask { get; private set; }

    public MetaStatusChangeMode ChangeMode { get; private set; }

    public string ExcludeSessionId { get; private set; }

    /// <summary>
    /// This is the only property with a public setter, so the time stamp can be replaced after
    /// construction.
    /// </summary>
    public DateTimeWithTimeZoneInfo CentralTimeStamp { get; set; }

    public InitiationData InitiationData { get; private set; }

    public MetaStatusUpdate(string filter, object[] parameters, string filteraddon, object[] parametersaddon, bool filteroperationand, int deviceset, MetaStatusBits setMask, MetaStatusBits resetMask, MetaStatusChangeMode changeMode, string excludeSessionId, DateTimeWithTimeZoneInfo centralTimeStamp, InitiationData initiationData)
    {
      Parameters = parameters;
      Filter = filter;

      ParametersAddOn = parametersaddon;
      FilterAddOn = filteraddon;

      FilterOperationAnd = filteroperationand;
      DeviceSet = deviceset;
      SetMask = setMask;
      ResetMask = resetMask;

      ObjectId = null;
      EventId = null;

      ChangeMode = changeMode;
      ExcludeSessionId = excludeSessionId;
      CentralTimeStamp = centralTimeStamp;

      InitiationData = initiationData;
    }

    public MetaStatusUpdate(SmsObjectId obj, int deviceset, MetaStatusBits setMask, MetaStatusBits resetMask, EventId eventId, MetaStatusChangeMode changeMode, string excludeSessionId, DateTimeWithTimeZoneInfo centralTimeStamp, InitiationData initiationData)
    {
      ObjectId = obj;
      Parameters = null;
      Filter = null;
      ParametersAddOn = null;
      FilterAddOn = null;
      FilterOperationAnd = true;
      DeviceSet = deviceset;
      SetMask = setMask;
      ResetMask = resetMask;
      EventId = eventId;
      ChangeMode = changeMode;
      ExcludeSessionId = excludeSessionId;
      CentralTimeStamp = centralTimeStamp;
      InitiationData = initiationData;
    }

    public override string ToString()
    {
      // Prints only the device set and both masks via ToHexString, so neither the filter nor the
      // target object appears in the output.
      return string.Format("DS: {0} SetMask: {1} ResetMask: {2}", DeviceSet, SetMask.ToHexString(), ResetMask.ToHexString());
    }
  }
}
