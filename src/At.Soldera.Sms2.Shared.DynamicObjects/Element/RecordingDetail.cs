/*
 * Tracks one recording for a segment and connection: entry status, recording state, start and stop
 * times, and flags for pause, IsBos, faults, stopping and timeouts. Setters mark the object dirty
 * and separately note whether recording switched on or off; callers read this through Changed and
 * RecordingStatusChanged and clear it with the two reset methods. Every Status write stamps the
 * last update time. IsExpired compares that stamp with a timeout and forces an error state when no
 * writes arrive.
 */
using log4net;
using System;
using System.Reflection;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.Utils;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    public class RecordingDetail : Notifiable, IEquatable<RecordingDetail>
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public const string DummySegmentItem = "-1";
        public const int NoConnectionId = 0;

        /// <summary>
        /// Null until CreateDummySegment runs; the constructor compares sinks against it to detect
        /// a missing segment.
        /// </summary>
        public static SmsObjectId DummySegment;

        private DateTimeWithTimeZoneInfo lastUpdate;
        private bool dirty;

        private RecordingEntryStatus status;

        private SmsObjectId segment;
        private RecordingStatus recordingstate;
        private DateTimeWithTimeZoneInfo start;
        private DateTimeWithTimeZoneInfo stop;

        private bool istimedout;
        private bool hasbeenstopped;
        private bool recordingStatusChanged;
        private bool recordingStarted;

        public RecordingDetail()
        {
            dirty = false;
            segment = null;
            ConnectionId = NoConnectionId;
            status = RecordingEntryStatus.Ok;
            recordingstate = RecordingStatus.Inactive;
            lastUpdate = RecordingEntry.NowWithOutNanoSeconds;
            Start = DateTimeWithTimeZoneInfo.MinValue;
            Stop = DateTimeWithTimeZoneInfo.MinValue;
            IsBos = false;
            istimedout = false;
            hasbeenstopped = false;
            IsFaulty = false;
            recordingStatusChanged = false;
            // recordingStarted mirrors whether status is Ok, so with the default Ok status a new
            // detail counts as recording.
            recordingStarted = status == RecordingEntryStatus.Ok;
        }

        public RecordingDetail(uint connid, SmsObjectId sink, RecordingEntryStatus state, RecordingStatus recordstate, DateTimeWithTimeZoneInfo starttime, DateTimeWithTimeZoneInfo stoptime, bool isbos)
        {
            dirty = false;
            ConnectionId = connid;
            segment = sink;
            // A sink equal to the dummy segment overrides the passed states with SegmentMissing
            // and Invalid, so such a detail never starts out recording.
            if ((segment != null) && (segment.Equals(DummySegment)))
            {
                status = RecordingEntryStatus.SegmentMissing;
                recordingstate = RecordingStatus.Invalid;
            }
            else
            {
                status = state;
                recordingstate = recordstate;
            }
            lastUpdate = RecordingEntry.NowWithOutNanoSeconds;
            Start = starttime;
            Stop = stoptime;
            IsBos = isbos;
            istimedout = false;
            hasbeenstopped = false;
            IsFaulty = false;
            recordingStatusChanged = false;
            recordingStarted = status == RecordingEntryStatus.Ok;
        }

        public uint ConnectionId
        {
            get;
            set;
        }

        
        public SmsObjectId Segment
        {
            get { return segment; }
            set
            {
                // Segment changes mark the object dirty but raise no notification; Start and Stop
                // do the opposite.
                if (segment != value)
                {
                    segment = value;
                    dirty = true;
                }
            }
        }


        public DateTimeWithTimeZoneInfo Start
        {
            get { return start; }
            set
            {
                if (start != value)
                {
                    start = value;
                    OnPropertyChanged("Start");
                }
            }
        }


        public DateTimeWithTimeZoneInfo Stop
        {
            get { return stop; }
            set
            {
                if (stop != value)
                {
                    stop = value;
                    OnPropertyChanged("Stop");
                }
            }
        }


        public RecordingEntryStatus Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    // recordingStatusChanged is assigned, not accumulated, and is true only when
                    // the value crosses into or out of Ok. Example: Ok to Error sets it true, and
                    // a later Error to SegmentMissing sets it false even if it was true before.
                    var wasRecording = status == RecordingEntryStatus.Ok;
                    recordingStarted = value == RecordingEntryStatus.Ok;
                    status = value;
                    recordingStatusChanged = wasRecording != recordingStarted;
                    dirty = true;
                    OnPropertyChanged("Status");
                }
                // This runs on every assignment, even an unchanged one, so each Status write
                // counts as a sign of life for IsExpired.
                lastUpdate = RecordingEntry.NowWithOutNanoSeconds;
            }
        }


        public RecordingStatus RecordingState
        {
            get { return recordingstate; }
            set
            {
                if (recordingstate != value)
                {
                    // Any change of recording state flags a status change, whereas Status does so
                    // only when Ok is entered or left.
                    if (!recordingStatusChanged)
                    {
                        recordingStatusChanged = true;
                    }
                    recordingstate = value;
                    dirty = true;
                    OnPropertyChanged("RecordingState");
                }
            }
        }

        public bool Changed { get { return dirty; } }
        /// <summary>
        /// This also requires dirty, so ResetChangedFlag hides a pending status change without
        /// clearing it.
        /// </summary>
        public bool RecordingStatusChanged { get { return dirty && recordingStatusChanged; } }

        public DateTimeWithTimeZoneInfo LastUpdate { get { return lastUpdate; } }
        public bool IsFaulty { get; set; }
        public bool IsPaused { get; private set; }
        public bool IsBos { get; private set; }
        public bool IsTimedOut
        {
            get { return istimedout; }
        }
        public bool HasBeenStopped
        {
            get { return hasbeenstopped; }
        }
        public bool IsRecording
        {
            get
            {
                return recordingStarted;
            }
        }

        /// <summary>
        /// Call this before building details with the dummy segment, or the constructor's check
        /// compares against null.
        /// </summary>
        public static void CreateDummySegment(int customer)
        {
            DummySegment = new SmsObjectId(10600000, 11, customer, 0, 0, DummySegmentItem);
        }

        /// <summary>
        /// Checks if the time has expired while the recording was still active in the DVS.
        /// If so, we have a faulty state (usually the case after a network outage).
        /// </summary>
        /// <param name="deltatime">timeout value</param>
        /// <param name="isDvsRecording">flag whether this segment is still recording</param>
        public void IsExpired(TimeSpan deltatime, bool isDvsRecording)
        {
            var now = RecordingEntry.NowWithOutNanoSeconds;
            var previoustimeout = istimedout;
            // Example: deltatime 30 s and lastUpdate 10:00:00; at 10:00:31, now minus deltatime is
            // 10:00:01, which is later than lastUpdate, so the detail is timed out.
            istimedout = ((now - deltatime) > lastUpdate);
            // Only the step from not timed out to timed out resets the detail; later calls while
            // it is still timed out take the else branch.
            if (istimedout != previoustimeout && istimedout)
            {
                Logger.WarnFormatFast("IsExpired Detail:{0}", this);
                // The Status setter stamps lastUpdate with now, so the assignment below must
                // follow it. That assignment pins lastUpdate at the timeout threshold, which keeps
                // the detail timed out on later calls.
                Status = RecordingEntryStatus.Error;
                RecordingState = RecordingStatus.Inactive;
                ConnectionId = NoConnectionId;
                lastUpdate = now - deltatime;
                if ((hasbeenstopped || isDvsRecording))
                {
                    IsFaulty = true;
                }
            }
            else if (istimedout)
            { // It timed out, we did not see a status message from the db, but DVS is still in Rec
                if (isDvsRecording)
                {
                    Logger.DebugFormat("IsExpired Detail:{0} IsFaulty", this);
                    IsFaulty = true;
                }
            }
        }

        public void ResetChangedFlag()
        {
            dirty = false;
        }

        public void ResetStatusChangedFlag()
        {
            recordingStatusChanged = false;
            // recordingStarted is re-derived from the current status.
            recordingStarted = (status == RecordingEntryStatus.Ok);
        }

        public void SetFaulty()
        {
            IsFaulty = true;
        }

        public void DoPause()
        {
            IsPaused = true;
        }

        public void SetBos()
        {
            IsBos = true;
        }

        public void SetLastUpdate(DateTimeWithTimeZoneInfo time)
        {
            lastUpdate = time;
            Logger.DebugFormatFast("Updated Detail ConnId:{0} Segment:{1} lastUpdate to:{2}",ConnectionId, Segment, time);
        }

        public void SetStopped()
        {
            hasbeenstopped = true;
        }

        public void ResetStopped()
        {
            hasbeenstopped = false;
        }

        public RecordingDetail Clone()
        {
            // The default constructor runs first, and its values are then overwritten field by
            // field. lastUpdate is copied so that the clone's timeout clock continues from the
            // original's, and segment is shared by reference.
            var clone = new RecordingDetail
            {
                istimedout = istimedout,
                lastUpdate = lastUpdate,
                recordingstate = recordingstate,
                start = start,
                stop = stop,
                segment = segment,
                dirty = dirty,
                ConnectionId = ConnectionId,
                status = status,
                IsBos = IsBos,
                hasbeenstopped = hasbeenstopped,
                IsFaulty = IsFaulty,
                IsPaused = IsPaused,
                recordingStatusChanged = recordingStatusChanged,
                recordingStarted = recordingStarted
            };
            return clone;
        }

        public override string ToString()
        {
            // ConnectionId is printed in hexadecimal, for example 255 as FF.
            return string.Format("Seg:{0} Conn:{1} State:{2} Rec:{3} Pause:{4} Bos:{5} Faulty:{6} Stopped:{7} Start:{8} Stop:{9} LastUpdate:{10}", 
                (segment != null ? segment.ToString() : "(=null)"),
                ConnectionId.ToString("X"),
                Status,
                RecordingState,
                IsPaused,
                IsBos,
                IsFaulty,
                hasbeenstopped,
                Start,
                Stop,
                lastUpdate);

        }

        public bool Equals(RecordingDetail other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // The segments must be equal, and the connection ids must match unless this detail has
            // NoConnectionId, which acts as a wildcard only on this side. Example: on the same
            // segment, a detail with id 0 equals one with id 5, but not the other way round.
            return object.Equals(this.segment, other.segment) && (this.ConnectionId.Equals(other.ConnectionId) || this.ConnectionId == NoConnectionId);
        }
    }
}
