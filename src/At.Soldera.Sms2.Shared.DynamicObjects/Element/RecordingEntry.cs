/*
 * Tracks one recording, identified by its sink, cause fields, context, trigger event sequence
 * number and Additional string, together with a list of RecordingDetail items. The list is guarded
 * by a per-instance lock: UpdateDetail adds or merges details, and IsExpired prunes faulty ones
 * and then calls UpdateRecordingState to derive the entry's Status and RecordingState from the
 * survivors. Most setters and list changes set a dirty flag, which callers read through Changed
 * and clear with ResetChangedFlag. SetBosSink and SetNonBosSink switch the active Sink between two
 * stored sinks and add or strip a suffix on Additional, which changes how Equals matches entries.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using At.Soldera.Sms2.Shared.Utils;

    using log4net;

    public class RecordingEntry : Notifiable, IEquatable<RecordingEntry>
    {
        public const string Bos = "B";

        /// <summary>
        /// Suffix that PrepareSinkIdForBos appends to Additional and PrepareSinkIdForNonBos strips.
        /// Because Additional takes part in Equals, switching modes changes which entries compare
        /// equal.
        /// </summary>
        public const string BosAddon = "|B";

        /// <summary>
        /// Segment item value that marks the placeholder segment; IsDummyRecording and IsExpired
        /// compare detail segments against it.
        /// </summary>
        public const string DummySegmentGroupItem = "-1";

        /// <summary>
        /// Static and shared by every entry; it stays null until CreateDummySegmentGroup is called.
        /// </summary>
        public static SmsObjectId DummySegmentGroup;

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every read and write in this class takes locklist first. Details hands out a copy of the
        /// list, but the RecordingDetail objects inside it are the same instances.
        /// </summary>
        private readonly List<RecordingDetail> details;

        private readonly object locklist;

        /// <summary>
        /// Set only by UpdateLastCheckTime and exposed read-only; setting it does not mark the
        /// entry dirty.
        /// </summary>
        private DateTimeWithTimeZoneInfo lastUpdate;

        private uint streamid;

        /// <summary>
        /// Set whenever a property actually changes or a detail is added, merged or pruned; cleared
        /// by ResetChangedFlag and read through Changed.
        /// </summary>
        private bool dirty;

        private RecordingEntryStatus status;

        /// <summary>
        /// The active sink, which SetBosSink or SetNonBosSink sets to bosSink or nonBosSink.
        /// </summary>
        private SmsObjectId sink;

        private SmsObjectId bosSink;

        private SmsObjectId nonBosSink;

        private DateTimeWithTimeZoneInfo start;

        private DateTimeWithTimeZoneInfo stop;

        private RecordingStatus recordingstate;

        private bool isbos;

        private bool isactive;

        /// <summary>
        /// Builds an empty, inactive entry with no sinks, stream id 0, status Ok and an open time
        /// range from MinValue to MaxValue.
        /// </summary>
        public RecordingEntry()
        {
            this.streamid = 0;
            this.User = string.Empty;
            this.dirty = false;
            this.sink = null;
            this.nonBosSink = this.sink;
            this.bosSink = null;
            this.IsBos = false;
            this.Additional = string.Empty;
            this.CauseId = 0;
            this.CauseUnit = 0;
            this.CauseGenerator = 0;
            this.CauseName = string.Empty;
            this.start = DateTimeWithTimeZoneInfo.MinValue;
            this.stop = DateTimeWithTimeZoneInfo.MaxValue;
            this.NextRefreshTime = DateTimeWithTimeZoneInfo.MaxValue;
            this.status = RecordingEntryStatus.Ok;
            this.recordingstate = RecordingStatus.Running;
            this.RecordType = RecordingType.Default;
            this.TriggerEvent = null;
            this.lastUpdate = DateTimeWithTimeZoneInfo.MinValue;
            this.Context = string.Empty;
            this.locklist = new object();
            this.isactive = false;
            this.details = new List<RecordingDetail>();
            this.HasBeenSentToEm = false;
            this.HasBeenStopped = false;

            this.IsToBeRemoved = false;
            this.IsPermanentRecording = false;
        }

        /// <summary>
        /// Additional receives sinkid, and the active sink is bossink when isbos is set, else sink.
        /// </summary>
        public RecordingEntry(string sinkid, uint causeid, int causeunit, uint causegen, SmsObjectId sink, SmsObjectId bossink, bool isbos, bool active)
        {
            this.streamid = 999;
            this.User = string.Empty;
            this.dirty = false;
            this.start = DateTimeWithTimeZoneInfo.MinValue;
            this.stop = DateTimeWithTimeZoneInfo.MaxValue;
            this.NextRefreshTime = DateTimeWithTimeZoneInfo.MaxValue;
            this.Additional = sinkid;
            this.IsBos = isbos;
            this.CauseId = causeid;
            this.CauseUnit = causeunit;
            this.CauseName = string.Empty;
            this.sink = isbos ? bossink : sink;
            this.bosSink = bossink;
            this.nonBosSink = sink;
            this.CauseGenerator = causegen;
            // Status is Ok only when the chosen sink is neither null nor
            // RecordingDetail.DummySegment. For example, with isbos true and bossink null the
            // entry starts as SegmentMissing even if sink is valid.
            this.status = isbos ? bossink != null && bossink != RecordingDetail.DummySegment ? RecordingEntryStatus.Ok : RecordingEntryStatus.SegmentMissing : sink != null && sink != RecordingDetail.DummySegment ? RecordingEntryStatus.Ok : RecordingEntryStatus.SegmentMissing;
            this.recordingstate = RecordingStatus.Running;
            this.lastUpdate = DateTimeWithTimeZoneInfo.MinValue;
            this.TriggerEvent = null;
            this.RecordType = RecordingType.Default;
            this.Context = string.Empty;
            this.locklist = new object();
            this.details = new List<RecordingDetail>();
            this.isactive = active;
            this.HasBeenSentToEm = false;
            this.HasBeenStopped = false;
            this.IsToBeRemoved = false;
            this.IsPermanentRecording = false;
        }

        public string Additional { get; set; }

        /// <summary>
        /// The setters here raise a change notification and mark the entry dirty only when the new
        /// value differs, so assigning the current value has no effect.
        /// </summary>
        public SmsObjectId BosSink
        {
            get
            {
                return this.bosSink;
            }

            set
            {
                if (this.bosSink != value)
                {
                    this.bosSink = value;
                    this.dirty = true;
                    this.OnPropertyChanged("BosSink");
                }
            }
        }

        public SmsObjectId NonBosSink
        {
            get
            {
                return this.nonBosSink;
            }

            set
            {
                if (this.nonBosSink != value)
                {
                    this.nonBosSink = value;
                    this.dirty = true;
                    this.OnPropertyChanged("NonBosSink");
                }
            }
        }

        public virtual SmsObjectId Sink
        {
            get
            {
                return this.sink;
            }

            set
            {
                if (this.sink != value)
                {
                    this.sink = value;
                    this.dirty = true;
                    this.OnPropertyChanged("Sink");
                }
            }
        }

        public virtual DateTimeWithTimeZoneInfo Start
        {
            get
            {
                return this.start;
            }

            set
            {
                if (this.start != value)
                {
                    this.start = value;
                    this.dirty = true;
                    this.OnPropertyChanged("Start");
                }
            }
        }

        public virtual DateTimeWithTimeZoneInfo Stop
        {
            get
            {
                return this.stop;
            }

            set
            {
                if (this.stop != value)
                {
                    this.stop = value;
                    this.dirty = true;
                    this.OnPropertyChanged("Stop");
                }
            }
        }

        /// <summary>
        /// MaxValue means no refresh is scheduled, and IsToBeProlonged then returns false.
        /// Assigning it neither marks dirty nor raises a notification.
        /// </summary>
        public DateTimeWithTimeZoneInfo NextRefreshTime { get; set; }

        public virtual RecordingEntryStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.dirty = true;
                    this.OnPropertyChanged("Status");
                }
            }
        }

        public RecordingStatus RecordingState
        {
            get
            {
                return this.recordingstate;
            }

            set
            {
                if (this.recordingstate != value)
                {
                    this.recordingstate = value;
                    this.dirty = true;
                    this.OnPropertyChanged("RecordingState");
                }
            }
        }

        public int CauseUnit { get; set; }

        public uint CauseId { get; set; }

        public uint CauseGenerator { get; set; }

        public string CauseName { get; set; }

        public string User { get; set; }

        /// <summary>
        /// Marks the entry dirty on change but, unlike the other setters, raises no property change
        /// notification.
        /// </summary>
        public uint StreamId
        {
            get
            {
                return this.streamid;
            }

            set
            {
                if (this.streamid != value)
                {
                    this.streamid = value;
                    this.dirty = true;
                }
            }
        }

        public bool Changed
        {
            get
            {
                return this.dirty;
            }
        }

        public DateTimeWithTimeZoneInfo LastUpdate
        {
            get
            {
                return this.lastUpdate;
            }
        }

        public virtual RecordingType RecordType { get; set; }

        public SmsEvent TriggerEvent { get; set; }

        public string Context { get; set; }

        /// <summary>
        /// Subtracts the remainder modulo TimeSpan.TicksPerMillisecond (10,000 ticks), so
        /// 12:00:00.1234567 becomes 12:00:00.1230000. The DateTime is built from ticks alone, so
        /// its Kind is Unspecified.
        /// </summary>
        public static DateTimeWithTimeZoneInfo NowWithOutNanoSeconds
        {
            get
            {
                DateTimeWithTimeZoneInfo now = DateTimeWithTimeZoneInfo.Now;
                var truncatedDateTime = new DateTime(now.Ticks - (now.Ticks % TimeSpan.TicksPerMillisecond));
                return new DateTimeWithTimeZoneInfo(truncatedDateTime);
            }
        }

        /// <summary>
        /// Truncates to whole milliseconds while keeping Kind, then converts to local time. Local
        /// values stay as they are, and Utc or Unspecified values are shifted as if they were UTC.
        /// </summary>
        public static DateTimeWithTimeZoneInfo ToTimeWithoutNanoseconds(DateTime dt)
        {
            var truncatedDateTime = new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerMillisecond), dt.Kind);
            return new DateTimeWithTimeZoneInfo(truncatedDateTime.ToLocalTime());
        }

        /// <summary>
        /// Truncates to whole seconds by dropping the remainder of TicksPerSecond (10,000,000
        /// ticks), so 12:00:05.789 becomes 12:00:05.000, and Kind is kept.
        /// </summary>
        public static DateTime ToDateTimeWithoutMilliAndNanoseconds(DateTime dt)
        {
            return new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerSecond), dt.Kind);
        }

        /// <summary>
        /// Returns a snapshot taken under the lock, so callers can enumerate it while the entry
        /// changes, though edits to the detail objects still reach the stored ones.
        /// </summary>
        public List<RecordingDetail> Details
        {
            get
            {
                lock (this.locklist)
                {
                    return this.details.ToList();
                }
            }
        }

        public bool IsBos
        {
            get
            {
                return this.isbos;
            }

            set
            {
                if (this.isbos != value)
                {
                    this.isbos = value;
                    this.dirty = true;
                    this.OnPropertyChanged("IsBos");
                }
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isactive;
            }

            set
            {
                if (this.isactive != value)
                {
                    this.isactive = value;
                    this.dirty = true;
                    this.OnPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// Raised only by SetFaulty and never cleared in this class; Clone does not copy it.
        /// </summary>
        public bool IsFaulty { get; private set; }

        public bool IsToBeRemoved { get; private set; }

        /// <summary>
        /// True only when CauseGenerator is not 1, the entry is active, a refresh time is set (not
        /// MaxValue) and the current millisecond-truncated time has reached it. For example, with
        /// NextRefreshTime at 10:00:00.000 it is true from 10:00:00.000 on.
        /// </summary>
        public bool IsToBeProlonged
        {
            get
            {
                if (this.CauseGenerator != 1 && this.IsActive)
                {
                    var now = NowWithOutNanoSeconds;
                    if (this.NextRefreshTime != DateTimeWithTimeZoneInfo.MaxValue && now >= this.NextRefreshTime)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True only for exactly one detail on the dummy item; a dummy detail plus a real one gives
        /// false.
        /// </summary>
        public bool IsDummyRecording
        {
            get
            {
                lock (this.locklist)
                {
                    return this.details.Count == 1 && this.details[0].Segment.Item == DummySegmentGroupItem;
                }
            }
        }

        public bool IsTriggeredRecording
        {
            get
            {
                return RecordType == RecordingType.Alarm || RecordType == RecordingType.Motion || RecordType == RecordingType.Permanent;
            }
        }

        public bool HasBeenSentToEm { get; set; }

        public virtual bool HasBeenStopped { get; set; }

        public bool IsPermanentRecording { get; set; }

        public void SetFaulty()
        {
            IsFaulty = true;
        }

        public void ToBeRemoved()
        {
            IsToBeRemoved = true;
        }

        /// <summary>
        /// Appends "|B" once. For example "12" becomes "12|B", and "12|B" stays as it is; a null or
        /// empty Additional is left unchanged.
        /// </summary>
        private void PrepareSinkIdForBos()
        {
            if (!string.IsNullOrEmpty(Additional))
            {
                var index = Additional.IndexOf(BosAddon);

                if (index < 0)
                {
                    Additional += BosAddon;
                }
            }
        }

        /// <summary>
        /// Removes the first "|B", so "12|B" becomes "12". Because the check is index &gt; 0, a
        /// string that starts with "|B" is left as it is.
        /// </summary>
        private void PrepareSinkIdForNonBos()
        {
            if (!string.IsNullOrEmpty(Additional))
            {
                var index = Additional.IndexOf(BosAddon);

                if (index > 0)
                {
                    Additional = Additional.Remove(index, BosAddon.Length);
                }
            }
        }

        /// <summary>
        /// Replaces the static group shared by all entries; its item is DummySegmentGroupItem, so
        /// details on it are what IsDummyRecording and IsExpired treat as dummies.
        /// </summary>
        public static void CreateDummySegmentGroup(int customer)
        {
            DummySegmentGroup = new SmsObjectId(10600000, (int)AgentType.Staggregator, customer, 0, 0, DummySegmentGroupItem);
        }

        public void ResetChangedFlag()
        {
            this.dirty = false;
        }

        /// <summary>
        /// Empties the list under the lock without marking the entry dirty.
        /// </summary>
        public void ClearDetails()
        {
            lock (this.locklist)
            {
                Logger.TraceFast("ClearDetails");
                this.details.Clear();
            }
        }

        public void UpdateLastCheckTime()
        {
            this.lastUpdate = RecordingEntry.NowWithOutNanoSeconds;
            Logger.DebugFormatFast("Updated RecEntry Context:{0} CauseId:{1} CauseGen:{2} lastUpdate to:{3}", this.Context ?? string.Empty, this.CauseId, this.CauseGenerator, this.lastUpdate);
        }

        /// <summary>
        /// Returns whether the entry has expired, together with the details removed in this call.
        /// The detail checks and the pruning run only when the entry has not expired and is either
        /// active or isDvsRecording is set; otherwise the returned list is empty.
        /// </summary>
        public Tuple<bool, List<RecordingDetail>> IsExpired(TimeSpan deltatime, bool isDvsRecording)
        {
            var expired = new List<RecordingDetail>();
            var now = RecordingEntry.NowWithOutNanoSeconds;

            DateTimeWithTimeZoneInfo stopPlusTimeBuffer;
            try
            {
                // Adds a buffer of up to 5 seconds, capped by the time left before MaxValue so the
                // addition cannot overflow. For example, Stop 10:00:00 expires after 10:00:05, and
                // Stop = MaxValue gets a zero buffer. Any exception falls back to MaxValue, so the
                // entry is then not expired.
                stopPlusTimeBuffer = this.Stop + TimeSpan.FromSeconds(Math.Min(5, (DateTimeWithTimeZoneInfo.MaxValue - this.Stop).TotalSeconds));
            }
            catch (Exception ex)
            {
                stopPlusTimeBuffer = DateTimeWithTimeZoneInfo.MaxValue;
                Logger.DebugFormatFast("IsExpired {0}", ex.Message);
            }

            var tmpexpired = now > stopPlusTimeBuffer;
            if (!tmpexpired)
            {
                if (this.isactive || (isDvsRecording))
                {
                    lock (this.locklist)
                    {
                        var i = 0;
                        // Calls IsExpired on each detail with the same arguments; i ends as the
                        // number of details, which the dummy check below uses.
                        foreach (var item in this.details)
                        {
                            item.IsExpired(deltatime, isDvsRecording);
                            i++;
                        }

                        // Check if a detail has been removed by a refresh, therefore remove all details of this segment group with CONNECTID 0
                        var checkmergeddetails = this.details.Where(x => x.ConnectionId == RecordingDetail.NoConnectionId).ToList();
                        if (checkmergeddetails.Any())
                        {
                            foreach (var removedetail in checkmergeddetails)
                            {
                                var seg = removedetail.Segment;
                                // A detail without a connection id is marked faulty when another
                                // detail on the same segment has a real connection id. For
                                // example, A(segment S, id 0) beside B(segment S, id 7) marks A. A
                                // dummy-segment detail is also marked whenever the list holds more
                                // than one detail.
                                var detail = this.details.FirstOrDefault(x => x.Segment == seg && x.ConnectionId != RecordingDetail.NoConnectionId);
                                if (detail != null || (i > 1 && removedetail.Segment.Item == DummySegmentGroupItem))
                                {
                                    Logger.DebugFormatFast("Set Detail:{0} to Faulty", removedetail);
                                    removedetail.IsFaulty = true;
                                }
                            }
                        }

                        // Check if something odd is going on with bos depending settings
                        var faultydetail = this.details.Where(x => x.IsBos != this.isbos).ToList();
                        foreach (var detail in faultydetail)
                        {
                            Logger.DebugFormatFast("Set Detail:{0} to Faulty because of different Bos settings", detail);
                            detail.IsFaulty = true;
                        }

                        // Removes every faulty detail, including ones flagged before this call,
                        // marks the entry dirty and returns them to the caller.
                        expired = this.details.Where(d => d.IsFaulty).ToList();
                        foreach (var remove in expired)
                        {
                            Logger.DebugFormatFast("Removed Faulty Detail:{0}", remove);
                            this.details.Remove(remove);
                            this.dirty = true;
                        }
                    }

                    // Runs after the lock is released; UpdateRecordingState takes the same lock
                    // itself, so the status reflects the pruned list.
                    this.UpdateRecordingState();
                }
            }

            return new Tuple<bool, List<RecordingDetail>>(tmpexpired, expired);
        }

        /// <summary>
        /// With no details, the result is Ok and Running. A detail in Error or SegmentMissing sets
        /// the status, and a later detail overrides an earlier one, so Error followed by
        /// SegmentMissing ends as SegmentMissing.
        /// </summary>
        public void UpdateRecordingState()
        {
            lock (this.locklist)
            {
                var newstatus = RecordingEntryStatus.Ok;
                var newstate = RecordingStatus.Running;
                foreach (var detail in this.details)
                {
                    if (detail.Status == RecordingEntryStatus.Error)
                    {
                        newstatus = RecordingEntryStatus.Error;
                    }
                    else if (detail.Status == RecordingEntryStatus.SegmentMissing)
                    {
                        newstatus = RecordingEntryStatus.SegmentMissing;
                    }

                    // The first detail that is not Running forces Inactive, with Error if the
                    // entry is active or SegmentMissing if not, and ends the scan.
                    if (detail.RecordingState != RecordingStatus.Running)
                    {
                        newstate = RecordingStatus.Inactive;
                        newstatus = this.isactive ? RecordingEntryStatus.Error : RecordingEntryStatus.SegmentMissing;
                        break;
                    }
                }

                // Goes through the property setters, so a notification and the dirty flag follow
                // only if the value actually changes.
                this.Status = newstatus;
                this.RecordingState = newstate;
            }
        }

        /// <summary>
        /// Sets every detail's last update to the same instant, deltatime before now.
        /// </summary>
        public void ResetLastUpdateTimesForDetails(TimeSpan deltatime)
        {
            DateTimeWithTimeZoneInfo now;

            lock (this.locklist)
            {
                now = RecordingEntry.NowWithOutNanoSeconds;
                foreach (var detail in this.details)
                {
                    detail.SetLastUpdate(now - deltatime);
                }
            }
        }

        /// <summary>
        /// Returns (added, detail): (true, entry) when a new detail is stored, (false, existing)
        /// when an equal detail is merged, and (false, null) when an entry without a connection id
        /// is skipped because its segment is already listed. A new entry is stored as the caller's
        /// own instance, so later changes to it show in the list.
        /// </summary>
        public Tuple<bool, RecordingDetail> UpdateDetail(RecordingDetail entry, DateTimeWithTimeZoneInfo time, bool forceConnectionId0, bool takeGivenStartTime = false, bool resetStop = false)
        {
            lock (this.locklist)
            {
                if (!this.details.Exists(x => x.Equals(entry)))
                {
                    entry.SetLastUpdate(time);
                    if (!takeGivenStartTime)
                    {
                        entry.Start = DateTimeWithTimeZoneInfo.MinValue; // Force Stagg to generate a proper Starttime
                    }

                    if (entry.ConnectionId == RecordingDetail.NoConnectionId)
                    {
                        // we should NOT save entries with ConnectionId = 0 so that the details are being removed when ConnectionId has changed to > 0
                        // unless we have not seen the matching one in the details list
                        if (this.details.Any(x => x.Segment.Equals(entry.Segment)))
                        {
                            if (resetStop)
                            {
                                // Only the first detail on that segment has its stopped state
                                // reset.
                                var detail = this.details.FirstOrDefault(x => x.Segment.Equals(entry.Segment));
                                if (detail != null)
                                {
                                    detail.ResetStopped();
                                }
                            }
                            return new Tuple<bool, RecordingDetail>(false, null);
                        }
                    }

                    Logger.DebugFormatFast("UpdateDetail Add Detail:{0}", entry);
                    this.details.Add(entry);
                    this.dirty = true;
                    return new Tuple<bool, RecordingDetail>(true, entry);
                }

                // Merging copies the last update time, Status, RecordingState and Stop from the
                // incoming entry onto the stored detail.
                var upd = this.details.Find(x => x.Equals(entry));
                if (upd != null)
                {
                    upd.SetLastUpdate(time);
                    upd.Status = entry.Status;
                    upd.RecordingState = entry.RecordingState;

                    // The stored Start moves only forward: 10:00 updated with 10:05 becomes 10:05,
                    // but with 09:55 it stays 10:00, unless the stored detail's recording status
                    // changed while it is recording, in which case Start becomes now.
                    if (upd.Start == DateTimeWithTimeZoneInfo.MinValue || (entry.Start > upd.Start))
                    {
                        Logger.TraceFormatFast("UpdateDetail Update Start Time from {0} to {1}", upd.Start, entry.Start);
                        upd.Start = entry.Start;
                    }
                    else if (upd.RecordingStatusChanged && upd.IsRecording)
                    {
                        var now = NowWithOutNanoSeconds;
                        Logger.TraceFormatFast("UpdateDetail Update Start Time from {0} to {1} (now)", upd.Start, now);
                        upd.Start = now;
                    }

                    upd.Stop = entry.Stop;
                    // A stored detail without a connection id adopts the incoming one, which may
                    // itself be NoConnectionId. forceConnectionId0 is applied only when the stored
                    // detail already has an id.
                    if (upd.ConnectionId == RecordingDetail.NoConnectionId)
                    {
                        Logger.DebugFormatFast("UpdateDetail rec:{0} Set ConnectionId to {1}", this, entry.ConnectionId);
                        upd.ConnectionId = entry.ConnectionId;
                    }
                    else if (forceConnectionId0)
                    {
                        Logger.DebugFormatFast("UpdateDetail rec:{0} Force Reset ConnectionId to 0", this);
                        upd.ConnectionId = RecordingDetail.NoConnectionId;
                    }

                    if (resetStop)
                    {
                        upd.ResetStopped();
                    }

                    this.dirty = true;
                    return new Tuple<bool, RecordingDetail>(false, upd);
                }
            }

            return new Tuple<bool, RecordingDetail>(false, null);
        }

        /// <summary>
        /// Returns false for null or when no equal detail is stored. Removal does not mark the
        /// entry dirty.
        /// </summary>
        public bool RemoveDetail(RecordingDetail detail)
        {
            if (detail != null)
            {
                lock (this.locklist)
                {
                    if (this.details.Exists(x => x.Equals(detail)))
                    {
                        Logger.DebugFormatFast("Remove Detail:{0}", detail);
                        return this.details.Remove(detail);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Marks the stored equal detail as stopped, not the passed instance, and returns whether
        /// one was found.
        /// </summary>
        public bool SetStopped(RecordingDetail detail)
        {
            if (detail != null)
            {
                lock (this.locklist)
                {
                    var upd = this.details.FirstOrDefault(x => x.Equals(detail));
                    if (upd != null)
                    {
                        upd.SetStopped();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Switches Sink to the stored non-Bos sink and strips the suffix. After this, Equals
        /// matches on the new sink and Additional, and the next IsExpired treats details with IsBos
        /// set as faulty.
        /// </summary>
        public void SetNonBosSink()
        {
            this.Sink = this.NonBosSink;
            this.IsBos = false;
            this.PrepareSinkIdForNonBos();
        }

        /// <summary>
        /// Mirror of SetNonBosSink: the Bos sink becomes active and "|B" is appended. Details with
        /// IsBos cleared become faulty at the next IsExpired.
        /// </summary>
        public void SetBosSink()
        {
            this.Sink = this.BosSink;
            this.IsBos = true;
            this.PrepareSinkIdForBos();
        }

        /// <summary>
        /// Does not mark the entry dirty. Afterwards, the next UpdateDetail for each detail adopts
        /// whatever connection id it carries.
        /// </summary>
        public void ResetAllConnectionIds()
        {
            lock (this.locklist)
            {
                foreach (var detail in this.details)
                {
                    detail.ConnectionId = RecordingDetail.NoConnectionId;
                }
            }
        }

        /// <summary>
        /// Forces Status and RecordingState without looking at the details. While inactive,
        /// IsExpired skips its detail checks unless isDvsRecording is set.
        /// </summary>
        public void PauseRecording()
        {
            this.IsActive = false;
            this.Status = RecordingEntryStatus.SegmentMissing;
            this.RecordingState = RecordingStatus.Inactive;
        }

        /// <summary>
        /// Derives Status and RecordingState from the details again, now with the entry counted as
        /// active.
        /// </summary>
        public void ContinueRecording()
        {
            this.IsActive = true;
            this.UpdateRecordingState();
        }

        /// <summary>
        /// The default constructor runs first, giving the clone its own lock object and an empty
        /// list. The initializer then copies fields directly, without setters or notifications,
        /// while sinks and TriggerEvent are shared by reference.
        /// </summary>
        public RecordingEntry Clone()
        {
            var clone = new RecordingEntry
            {
                User = this.User,
                dirty = this.dirty,
                status = this.status,
                streamid = this.streamid,
                start = this.start,
                stop = this.stop,
                NextRefreshTime = this.NextRefreshTime,
                isactive = this.isactive,
                isbos = this.isbos,
                lastUpdate = this.lastUpdate,
                recordingstate = this.recordingstate,
                sink = this.sink,
                Additional = this.Additional,
                bosSink = this.bosSink,
                nonBosSink = this.nonBosSink,
                Context = this.Context,
                TriggerEvent = this.TriggerEvent,
                RecordType = this.RecordType,
                CauseGenerator = this.CauseGenerator,
                CauseId = this.CauseId,
                CauseName = this.CauseName,
                CauseUnit = this.CauseUnit,
                HasBeenSentToEm = this.HasBeenSentToEm,
                HasBeenStopped = this.HasBeenStopped,
                IsToBeRemoved = this.IsToBeRemoved,
                IsPermanentRecording = this.IsPermanentRecording
            };

            lock (this.locklist)
            {
                // Each detail is copied through its own Clone under the source's lock, so the
                // clone's list does not hold the source's detail instances.
                foreach (var item in this.details)
                {
                    clone.details.Add(item.Clone());
                }
            }

            return clone;
        }

        public override string ToString()
        {
            return string.Format("Sink:{0}, Cause:{1}, Unit:{2}, Gen:{3} AddOn:{4}", this.Sink, this.CauseId, this.CauseUnit, this.CauseGenerator, this.Additional);
        }

        /// <summary>
        /// Compares sink, Context, the trigger event sequence number, the three cause fields and
        /// Additional. Stream id, times, status and details do not affect the result.
        /// </summary>
        public bool Equals(RecordingEntry other)
        {
            if (other == null)
            {
                return false;
            }

            return object.Equals(this.sink, other.sink) && string.Equals(this.Context, other.Context) && this.TriggerEventSequenceNumberEqual(other) && this.CauseUnit.Equals(other.CauseUnit) && this.CauseId.Equals(other.CauseId) && this.CauseGenerator.Equals(other.CauseGenerator) && this.Additional.Equals(other.Additional);
        }

        /// <summary>
        /// Two null trigger events count as equal, and exactly one null counts as different.
        /// Otherwise the DeviceSetState sequence numbers are compared.
        /// </summary>
        private bool TriggerEventSequenceNumberEqual(RecordingEntry other)
        {
            if (this.TriggerEvent == null && other.TriggerEvent == null)
            {
                return true;
            }

            return this.TriggerEvent != null && other.TriggerEvent != null && this.TriggerEvent.DeviceSetState.SequenceNumber == other.TriggerEvent.DeviceSetState.SequenceNumber;
        }
    }
}
