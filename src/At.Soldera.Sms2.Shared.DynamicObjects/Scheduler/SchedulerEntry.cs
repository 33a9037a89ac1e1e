using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Base;
using log4net;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.DynamicObjects.Subsystem;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Scheduler
{
  /// <summary>
  /// Helper Klasse zur Verzeichnung der im SMS2 Router eingetragenen Clients
  /// </summary>
  public  class SchedulerEntry
  {
    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Allowed moves are Initialised -&gt; ToBeRemoved, and InitialisationDone -&gt;
    /// StatusRequestAcceptedAndRunning -&gt; StatusRequestTimedOut or ToBeRemoved. Any other
    /// requested move is logged and ignored.
    /// </summary>
    private enum SchedulerState { Initialised, InitialisationDone, StatusRequestAcceptedAndRunning, StatusRequestTimedOut, ToBeRemoved}

    /// <summary>
    /// MinValue marks "not started yet". StartedTimeSet compares against it, so a real start must
    /// never be stamped with this value.
    /// </summary>
    private static readonly DateTimeWithTimeZoneInfo DefaultStartDate = DateTimeWithTimeZoneInfo.MinValue;

    #region Properties
    #region StartedTime
    /// <summary>
    /// liefert einen Timestamp, bei dem der Statusupdate tatsächlich 
    /// versendet wurde
    /// </summary>
    private DateTimeWithTimeZoneInfo startedTime = DefaultStartDate;
    public DateTimeWithTimeZoneInfo StartedTime
    {
      get { return startedTime; }
    }
    #endregion

    #region StartedTimeSet
    /// <summary>
    /// Indicator ob auch das <see cref="StartedTime"/> Attribut gesetzt wurde
    /// </summary>
    public Boolean StartedTimeSet
    {
      // This becomes true only after SetToAcceptedAndRunning has stamped the start time.
      get { return startedTime != DefaultStartDate; }
    }
    #endregion

    #region Priority
    /// <summary>
    /// interne Priorität im SMS2 Router
    /// </summary>
    private readonly Int32 priority;
    public Int32 Prio
    {
      get { return priority; }
    }
    #endregion

    #region Client
    /// <summary>
    /// Clientobjekt
    /// </summary>
    private readonly SmsObjectId client;
    public SmsObjectId Client
    {
      get { return client; }
    }
    #endregion

    #region SubSystem
    /// <summary>
    /// zugehöriges Subsystem
    /// </summary>
    private readonly SubsystemCode subsystem;
    public SubsystemCode SubSystem
    {
      get { return subsystem; }
    }
    #endregion

    #region SchedulerContext
    /// <summary>
    /// Context der Ladeliste
    /// </summary>
    public SchedulerContext Context { get; private set; }
    #endregion

    #region SchedulerDriverContext
    /// <summary>
    /// liefert den aktuellen Context zu einem Eintrag der SSD Lader Liste 
    /// (wird beim Liefern der Statusupdates geliefert)
    /// </summary>
    public SchedulerDriverContext Drivercontext { get; private set; }
    #endregion

    #region IsToBeRemoved
    public Boolean IsToBeRemoved
    {
      get { return state == SchedulerState.ToBeRemoved;}
    }
    #endregion

    #region IsTimedOut
    public Boolean IsTimedOut
    {
      get { return state == SchedulerState.StatusRequestTimedOut; }
    }
    #endregion

    #region IsRequestAcceptedAndRunning
    /// <summary>
    /// Indicator, if an SSD Request was already Accepted and is running (signaled by dlg start)
    /// </summary>
    public Boolean IsRequestAcceptedAndRunning
    {
      get { return state == SchedulerState.StatusRequestAcceptedAndRunning; }
    }
    #endregion

    #region IsRequestActiv
    /// <summary>
    /// Indicator, if an SSD Request is already Accepted and running or timed out
    /// </summary>
    public Boolean IsRequestActiv
    {
      // A timed-out request still counts as active, just like a running one.
      get { return IsRequestAcceptedAndRunning || IsTimedOut; }
    }
    #endregion

    #region IsInitialised
    public Boolean IsInitialised
    {
      get { return state == SchedulerState.Initialised; }
    }
    #endregion

    #region IsInitialisationDone
    public Boolean IsInitialisationDone
    {
      get { return state == SchedulerState.InitialisationDone; }
    }
    #endregion

    #region LastSsdDate
    /// <summary>
    /// Zeitstempel ab welchen der letzte Messvorrgag im Router für 
    /// dieses Gerät ausgelesen wurde
    /// </summary>
    private readonly DateTimeWithTimeZoneInfo lastssddate;
    public DateTimeWithTimeZoneInfo LastSsdDate
    {
      get { return lastssddate; }
    }
    #endregion

    #region Member
    private readonly SchedulerMode mode;

    private readonly DateTimeWithTimeZoneInfo createdTime;

    /// <summary>
    /// Zustad der Ladeliste
    /// </summary>
    private SchedulerState state;

    #endregion

    #endregion
    #region ctor
    /// <summary>
    /// parametrized constructor
    /// </summary>
    public SchedulerEntry(SmsObjectId client, DateTimeWithTimeZoneInfo lastssddate, SubsystemCode subsystem, SchedulerDriverContext drcontext, SchedulerMode mode, Int32 prio, Int32 entry)
    {
      startedTime = DefaultStartDate;
      // This value is only used in ToString output.
      createdTime = DateTimeWithTimeZoneInfo.Now;
      Drivercontext = drcontext;
      this.mode = mode;
      this.client = client;
      this.subsystem = subsystem;
      this.lastssddate = lastssddate;
      priority = prio;
      Context = new SchedulerContext(entry);
      // Only SsdConnectedSoft entries start in Initialised. All other modes start in
      // InitialisationDone and can be accepted at once.
      state = mode == SchedulerMode.SsdConnectedSoft ? SchedulerState.Initialised : SchedulerState.InitialisationDone;
    }
  
    #endregion


    #region SchedulerEntryCanBeUsedNow
    /// <summary>
    /// Diese Methode gibt an, daß die aktuellen Anforderungen 
    /// aufgegriffen werden können
    /// </summary>
    public Boolean SchedulerEntryCanBeUsedNow()
    {
      // Messvorgaenge explizit vorhanden, also sofort senden
      if (Prio == 0)
        return true;

      // Priority 0 returns before this check, so the driver context is only consulted for non-zero
      // priorities.
      if (Drivercontext != null)
      {
        // nachsehen, ob ein Filtervorgaenge existieren
       return Drivercontext.SchedulerRequestCanBeUsedNow();
      }

      // Medianwert Vorgaenge gelten immer als uebernahmefaehig (zumindest im Prototypenstatus)
      return true;
    }
    #endregion

    #region Status Setter
    /// <summary>
    /// Acceptance is valid only from InitialisationDone. The start time is stamped only on this
    /// transition, so an entry that is still Initialised never gets one.
    /// </summary>
    public void SetToAcceptedAndRunning()
    {
      if (state == SchedulerState.InitialisationDone)
      {
        state = SchedulerState.StatusRequestAcceptedAndRunning;
        startedTime = DateTimeWithTimeZoneInfo.Now;
      }
      else
      {
        // Invalid transitions are only logged at info level. No exception is raised and the state
        // stays unchanged.
        Logger.InfoFormat("Invalid state change in state {0} to {1}", state, SchedulerState.StatusRequestAcceptedAndRunning);
      }
    }

    /// <summary>
    /// An entry can time out only while it is running. Otherwise the call leaves the state as it
    /// was.
    /// </summary>
    public void SetToBeTimedOut()
    {
      if (state == SchedulerState.StatusRequestAcceptedAndRunning)
      {
        state = SchedulerState.StatusRequestTimedOut;
      }
      else
      {
        Logger.InfoFormat("Invalid state change in state {0} to {1}", state, SchedulerState.StatusRequestTimedOut);
      }
    }

    public void SetAsToBeRemoved()
    {
      // Timed-out and InitialisationDone entries cannot move to removal here. They keep their
      // state and the call is only logged.
      if (state == SchedulerState.Initialised || state == SchedulerState.StatusRequestAcceptedAndRunning)
      {
        state = SchedulerState.ToBeRemoved;
      }
      else
      {
        Logger.InfoFormat("Invalid state change in state {0} to {1}", state, SchedulerState.ToBeRemoved);
      }
    }
    #endregion

    #region ToString
    public override String ToString()
    {
      // Either the driver context or its Owner may be null. Both cases print "(=null)" instead of
      // throwing.
      return string.Format("Entry:{0} Client: {1} SS:{2} Id:{3} Prio:{4} createdTime:{5} startedTime:{6} State:{7} Mode:{8}",
        Context.Entry,
        client,
        subsystem,
        (Drivercontext != null && Drivercontext.Owner != null) ? Drivercontext.Owner.ToString() : "(=null)",
        Prio,
        createdTime,
        startedTime,
        state, mode);
    }
    #endregion
  }
}
