/*
 * Holds one logbook comment as a serializable record, mapped for BSON so that unknown stored
 * elements are ignored when it is read back. The four static factories each fix the
 * LogbookEntryType and decide which field groups are filled and with which update modes. Every
 * field they skip keeps the sentinel the constructor sets. Equality compares every data member
 * field by field, lists included element by element, while the hash uses only a subset of those
 * fields. Clone makes a shallow copy, so a clone shares its lists and referenced objects with the
 * original.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.IdGenerators;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using At.Soldera.Sms2.Shared.DynamicObjects.Archive;
using At.Soldera.Sms2.Shared.Utils;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    /// <summary>
    /// Structure covering all aspects of comments with regard to different sources and occurrences.
    /// </summary>
    [Serializable,
     BsonIgnoreExtraElements,
     DataContract]
    public class LogbookComment : IEquatable<LogbookComment>, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// MID/Update text for transmission, not to be archived in DB
        /// </summary>
        [DataMember]
        public string UpdateForMidAsStrg { get; set; }

        /// <summary>
        /// Signals that this comment has been triggered by pressing a comment button or programmatically.
        /// </summary>
        [DataMember]
        public InitiationData InitiationData { get; set; }

        /// <summary>
        /// List of objects, to which this comment is associated.
        /// </summary>
        [DataMember]
        public List<SmsObjectId> CentralSmsObjectIds { get; set; }

        /// <summary>
        /// Type of comment (uplink, downlink, free comment) encoded in integer for SMS-Datenbank
        /// </summary>
        [DataMember]
        public LogbookEntryType LogbookEntryType { get; set; }

        /// <summary>
        /// Time stamp of the comment
        /// </summary>
        [DataMember]
        public DateTimeWithTimeZoneInfo CommentTimeStamp { get; set; }

        /// <summary>
        /// Object identifier of the device generating the comment trigger
        /// </summary>
        [DataMember]
        public SmsObjectId SmsObjectId { get; set; }

        /// <summary>
        /// Adapter instance of the device generating the comment trigger
        /// </summary>
        [DataMember]
        public int DeviceSet { get; set; }

        /// <summary>
        /// Corresponding message code
        /// </summary>
        [DataMember]
        public MessageCode MessageCode { get; set; }

        /// <summary>
        /// Enhanced display category
        /// </summary>
        [DataMember]
        public int DisplayCategory { get; set; }

        /// <summary>
        /// Location text
        /// </summary>
        [DataMember]
        public string LocationText { get; set; }

        /// <summary>
        /// Status text
        /// </summary>
        [DataMember]
        public string StatusText { get; set; }

        /// <summary>
        /// Port text
        /// </summary>
        [DataMember]
        public string PortText { get; set; }

        /// <summary>
        /// Device set text
        /// </summary>
        [DataMember]
        public string DeviceSetText { get; set; }

        /// <summary>
        /// List of abbreviation object identifier
        /// </summary>
        [DataMember]
        public List<SmsObjectId> Abbreviations { get; set; }

        /// <summary>
        /// List of abbreviation location texts
        /// </summary>
        [DataMember]
        public List<string> AbbreviationLocationTexts { get; set; }

        /// <summary>
        /// Abbreviation Field update mode
        /// </summary>
        [DataMember]
        public LogbookFieldUpdateMode AbbreviationUpdateMode { get; set; }

        /// <summary>
        /// List of explanation object identifier
        /// </summary>
        [DataMember]
        public List<SmsObjectId> Explanations { get; set; }

        /// <summary>
        /// List of explanation location texts
        /// </summary>
        [DataMember]
        public List<string> ExplanationLocationTexts { get; set; }

        /// <summary>
        /// Explanation Field update mode
        /// </summary>
        [DataMember]
        public LogbookFieldUpdateMode ExplanationUpdateMode { get; set; }

        /// <summary>
        /// Comment Field String
        /// </summary>
        [DataMember]
        public string CommentString { get; set; }

        /// <summary>
        /// CommentString Field update mode
        /// </summary>
        [DataMember]
        public LogbookFieldUpdateMode CommentStringUpdateMode { get; set; }

        /// <summary>
        /// Alarm count
        /// </summary>
        [DataMember]
        public int AlarmCount { get; set; }

        /// <summary>
        /// Alarm count field update mode
        /// </summary>
        [DataMember]
        public LogbookFieldUpdateMode AlarmCountUpdateMode { get; set; }

        /// <summary>
        /// Event identifier for the associated uplink event.
        /// </summary>
        [DataMember]
        public EventId UplinkEventId { get; set; }

        /// <summary>
        /// Adapter number (=SourceIdentification in UplinkEventId) as int
        /// </summary>
        [DataMember]
        public int UplinkLogbookMode { get; set; }

        /// <summary>
        /// Event identifier for the associated downlink event.
        /// </summary>
        [DataMember]
        public EventId DownlinkEventId { get; set; }

        /// <summary>
        /// Adapter number (=SourceIdentification in DownlinkEventId) as int
        /// </summary>
        [DataMember]
        public int DownlinkLogbookMode { get; set; }

        /// <summary>
        /// This downlink has been commented during triggering, thus no subsequent comment necessary
        /// </summary>
        [DataMember]
        public bool CommentingDownlinkAtTriggering { get; set; }

        /// <summary>
        /// The single downlink of this comment has a commented uplink as originator
        /// </summary>
        [DataMember]
        public bool CommentedDownlinkBelongingToUplink { get; set; }

        /// <summary>
        /// Database logbook entry identifier
        /// </summary>
        [DataMember]
        public int EternalNumber { get; set; }

        /// <summary>
        /// User Id with name
        /// </summary>
        [DataMember]
        public string UserLong { get; set; }

        /// <summary>
        /// Initiator Long
        /// </summary>
        [DataMember]
        public string InitiatorLong { get; set; }

        /// <summary>
        /// Default constructor for Logbook comment creation
        /// </summary>
        public LogbookComment()
        {
            // Sentinels: -1 marks the integer fields as not set, and ToString prints DeviceSet as
            // empty while it is -1. UpdateForMidAsStrg starts as an empty string, so factories
            // that don't pass it leave it empty rather than null. List and object fields stay null
            // until assigned.
            UpdateForMidAsStrg = string.Empty;
            DeviceSet = -1;
            // MessageCode.Empty is the value ToString checks in order to print nothing for the
            // message code.
            MessageCode = MessageCode.Empty;
            DisplayCategory = -1;
            AlarmCount = -1;
            UplinkLogbookMode = -1;
            DownlinkLogbookMode = -1;
            EternalNumber = -1;
        }

        /// <summary>
        /// Create a comment for a detected change of device state
        /// </summary>
        /// <param name="initiationData"></param>
        /// <param name="centralSmsObjectIds"></param>
        /// <param name="commentTimeStamp"></param>
        /// <param name="smsObjectId"></param>
        /// <param name="deviceSet"></param>
        /// <param name="messageCode"></param>
        /// <param name="displayCategory"></param>
        /// <param name="locationText"></param>
        /// <param name="statusText"></param>
        /// <param name="portText"></param>
        /// <param name="deviceSetText"></param>
        /// <param name="abbreviations"></param>
        /// <param name="abbreviationLocationTexts"></param>
        /// <param name="explanations"></param>
        /// <param name="explanationLocationTexts"></param>
        /// <param name="commentString"></param>
        /// <param name="alarmCount"></param>
        /// <param name="uplinkEventId"></param>
        /// <param name="uplinkLogbookMode"></param>
        /// <param name="downlinkLogbookMode"></param>
        /// <param name="commentedDownlinkBelongingToUplink"></param>
        /// <returns></returns>
        public static LogbookComment CreateLogbookCommentForGenerateDownlink(
            InitiationData initiationData,
            List<SmsObjectId> centralSmsObjectIds,
            DateTimeWithTimeZoneInfo commentTimeStamp,
            SmsObjectId smsObjectId,
            int deviceSet,
            MessageCode messageCode,
            int displayCategory,
            string locationText,
            string statusText,
            string portText,
            string deviceSetText,
            List<SmsObjectId> abbreviations,
            List<string> abbreviationLocationTexts,
            List<SmsObjectId> explanations,
            List<string> explanationLocationTexts,
            string commentString,
            
            int alarmCount,
            EventId uplinkEventId,
            int uplinkLogbookMode,
            int downlinkLogbookMode,

            bool commentedDownlinkBelongingToUplink = false)
        {
            // Downlink comment built while the downlink is generated. Every update mode is
            // Replace, so abbreviations, explanations, comment text and alarm count are all
            // written as given, and CommentingDownlinkAtTriggering is set true. DownlinkEventId is
            // not assigned here and keeps its default, UpdateForMidAsStrg stays empty and
            // EternalNumber stays -1. The lists are stored by reference, not copied, so later
            // changes by the caller show through.
            return new LogbookComment
            {
                InitiationData = initiationData,
                CentralSmsObjectIds = centralSmsObjectIds,
                LogbookEntryType = LogbookEntryType.TrvbDownlinkComment,
                CommentTimeStamp = commentTimeStamp,
                SmsObjectId = smsObjectId,
                DeviceSet = deviceSet,
                MessageCode = messageCode,
                DisplayCategory = displayCategory,
                LocationText = locationText,
                StatusText = statusText,
                PortText = portText,
                DeviceSetText = deviceSetText,
                Abbreviations = abbreviations,
                AbbreviationLocationTexts = abbreviationLocationTexts,
                AbbreviationUpdateMode = LogbookFieldUpdateMode.Replace,
                Explanations = explanations,
                ExplanationLocationTexts = explanationLocationTexts,
                ExplanationUpdateMode = LogbookFieldUpdateMode.Replace,
                CommentString = commentString,
                CommentStringUpdateMode = LogbookFieldUpdateMode.Replace,
                AlarmCount = alarmCount,
                AlarmCountUpdateMode = LogbookFieldUpdateMode.Replace,
                UplinkEventId = uplinkEventId,
                UplinkLogbookMode = uplinkLogbookMode,
                DownlinkLogbookMode = downlinkLogbookMode,
                CommentingDownlinkAtTriggering = true,
                CommentedDownlinkBelongingToUplink = commentedDownlinkBelongingToUplink
            };
        }

        /// <summary>
        /// Builds a downlink comment for an entry identified by both event ids. Unlike the generate
        /// variant, the caller picks each field's update mode and CommentingDownlinkAtTriggering
        /// stays false. The device description fields (SmsObjectId, DeviceSet, MessageCode,
        /// DisplayCategory and the four texts) keep their constructor defaults, for example
        /// DeviceSet -1 and MessageCode.Empty.
        /// </summary>
        public static LogbookComment CreateLogbookCommentForAddLogbookCommentForDownlink(
            string updateForMidAsStrg,
            InitiationData initiationData,
            List<SmsObjectId> centralSmsObjectIds,
            DateTimeWithTimeZoneInfo commentTimeStamp,
            List<SmsObjectId> abbreviations,
            List<string> abbreviationLocationTexts,
            LogbookFieldUpdateMode abbreviationUpdateMode,
            List<SmsObjectId> explanations,
            List<string> explanationLocationTexts,
            LogbookFieldUpdateMode explanationUpdateMode,
            string commentString,
            LogbookFieldUpdateMode commentStringUpdateMode,
            int alarmCount,
            LogbookFieldUpdateMode alarmCounterUpdateMode,
            EventId uplinkEventId,
            int uplinkLogbookMode,
            EventId downlinkEventId,
            int downlinkLogbookMode,
            bool commentedDownlinkBelongingToUplink = false)
        {
            return new LogbookComment
            {
                UpdateForMidAsStrg = updateForMidAsStrg,
                InitiationData = initiationData,
                CentralSmsObjectIds = centralSmsObjectIds,
                LogbookEntryType = LogbookEntryType.TrvbDownlinkComment,
                CommentTimeStamp = commentTimeStamp,
                Abbreviations = abbreviations,
                AbbreviationLocationTexts = abbreviationLocationTexts,
                AbbreviationUpdateMode = abbreviationUpdateMode,
                Explanations = explanations,
                ExplanationLocationTexts = explanationLocationTexts,
                ExplanationUpdateMode = explanationUpdateMode,
                CommentString = commentString,
                CommentStringUpdateMode = commentStringUpdateMode,
                AlarmCount = alarmCount,
                AlarmCountUpdateMode = alarmCounterUpdateMode,
                UplinkEventId = uplinkEventId,
                UplinkLogbookMode = uplinkLogbookMode,
                DownlinkEventId = downlinkEventId,
                DownlinkLogbookMode = downlinkLogbookMode,
                CommentedDownlinkBelongingToUplink = commentedDownlinkBelongingToUplink
            };
        }

        /// <summary>
        /// Builds an uplink comment: the entry type is TrvbUplinkComment and only the uplink event
        /// id and mode are set. DownlinkLogbookMode therefore stays -1, both downlink flags stay
        /// false and the device description fields keep their defaults. As in the downlink variant,
        /// the update modes come from the caller.
        /// </summary>
        public static LogbookComment CreateLogbookCommentForAddLogbookCommentForUplink(
            string updateForMidAsStrg,
            InitiationData initiationData,
            List<SmsObjectId> centralSmsObjectIds,
            DateTimeWithTimeZoneInfo commentTimeStamp,
            List<SmsObjectId> abbreviations,
            List<string> abbreviationLocationTexts,
            LogbookFieldUpdateMode abbreviationUpdateMode,
            List<SmsObjectId> explanations,
            List<string> explanationLocationTexts,
            LogbookFieldUpdateMode explanationUpdateMode,
            string commentString,
            LogbookFieldUpdateMode commentStringUpdateMode,
            int alarmCount,
            LogbookFieldUpdateMode alarmCounterUpdateMode,
            EventId uplinkEventId,
            int uplinkLogbookMode)
        {
            return new LogbookComment
            {
                UpdateForMidAsStrg = updateForMidAsStrg,
                InitiationData = initiationData,
                CentralSmsObjectIds = centralSmsObjectIds,
                LogbookEntryType = LogbookEntryType.TrvbUplinkComment,
                CommentTimeStamp = commentTimeStamp,
                Abbreviations = abbreviations,
                AbbreviationLocationTexts = abbreviationLocationTexts,
                AbbreviationUpdateMode = abbreviationUpdateMode,
                Explanations = explanations,
                ExplanationLocationTexts = explanationLocationTexts,
                ExplanationUpdateMode = explanationUpdateMode,
                CommentString = commentString,
                CommentStringUpdateMode = commentStringUpdateMode,
                AlarmCount = alarmCount,
                AlarmCountUpdateMode = alarmCounterUpdateMode,
                UplinkEventId = uplinkEventId,
                UplinkLogbookMode = uplinkLogbookMode
            };
        }

        /// <summary>
        /// Builds a free comment attached to one central object. Every optional content field
        /// defaults to null or -1 with update mode Keep, so a caller passing only the four required
        /// arguments gets a comment whose field groups are all marked Keep. Unlike the linked
        /// variants, the device description fields can be supplied here. MessageCode and
        /// DisplayCategory are not set and keep Empty and -1.
        /// </summary>
        public static LogbookComment CreateLogbookCommentForAddLogbookCommentForFreeComment(
            string updateForMidAsStrg,
            InitiationData initiationData,
            SmsObjectId centralSmsObjectId,
            DateTimeWithTimeZoneInfo commentTimeStamp,
            List<SmsObjectId> abbreviations = null,
            List<string> abbreviationLocationTexts = null,
            LogbookFieldUpdateMode abbreviationUpdateMode = LogbookFieldUpdateMode.Keep,
            List<SmsObjectId> explanations = null,
            List<string> explanationLocationTexts = null,
            LogbookFieldUpdateMode explanationUpdateMode = LogbookFieldUpdateMode.Keep,
            string commentString = null,
            LogbookFieldUpdateMode commentStringUpdateMode = LogbookFieldUpdateMode.Keep,
            int alarmCount = -1,
            LogbookFieldUpdateMode alarmCounterUpdateMode = LogbookFieldUpdateMode.Keep,

            SmsObjectId smsObjectId = null,
            int deviceSet = -1,
            string locationText = null,
            string statusText = null,
            string portText = null,
            string deviceSetText = null

            )
        {
            // The single id is wrapped in a new list, so CentralSmsObjectIds always holds exactly
            // one element here, even when that element is null.
            return new LogbookComment
            {
                UpdateForMidAsStrg = updateForMidAsStrg,
                InitiationData = initiationData,
                CentralSmsObjectIds = new List<SmsObjectId> { centralSmsObjectId },
                LogbookEntryType = LogbookEntryType.TrvbFreeComment,
                CommentTimeStamp = commentTimeStamp,
                SmsObjectId = smsObjectId,
                DeviceSet = deviceSet,
                LocationText = locationText,
                StatusText = statusText,
                PortText = portText,
                DeviceSetText = deviceSetText,
                Abbreviations = abbreviations,
                AbbreviationLocationTexts = abbreviationLocationTexts,
                AbbreviationUpdateMode = abbreviationUpdateMode,
                Explanations = explanations,
                ExplanationLocationTexts = explanationLocationTexts,
                ExplanationUpdateMode = explanationUpdateMode,
                CommentString = commentString,
                CommentStringUpdateMode = commentStringUpdateMode,
                AlarmCount = alarmCount,
                AlarmCountUpdateMode = alarmCounterUpdateMode
            };
        }

        /// <summary>
        /// Null-safe inequality: two nulls are not unequal, and a null against a non-null is.
        /// Otherwise the result is the negation of Equals. Testing left with ReferenceEquals rather
        /// than == keeps this from calling the overloaded operators recursively.
        /// </summary>
        public static bool operator !=(LogbookComment left, LogbookComment right)
        {
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            // left is known to be non-null here; a null right is handled inside Equals.
            return !left.Equals(right);
        }

        /// <summary>
        /// Short diagnostic text. Central shows the single id when the list has one entry and
        /// otherwise the entry count, for example 3 for three ids or 0 for an empty list; a null
        /// list prints as empty. DeviceSet -1 and MessageCode.Empty also print as empty. Counts and
        /// the device set use the invariant culture, so the text does not vary with locale.
        /// </summary>
        public override string ToString()
        {
            return string.Format("<LobookComment: Central:{0} Type:{1} Oid: {2} Msg:{3}--{4} (InitiationData:{5})>",
                CentralSmsObjectIds == null
                    ? string.Empty
                    : (CentralSmsObjectIds.Count == 1
                        ? CentralSmsObjectIds.First().ToString()
                        : CentralSmsObjectIds.Count.ToString(CultureInfo.InvariantCulture)),
                LogbookEntryType,
                SmsObjectId == null ? "null" : SmsObjectId.ToString(),
                DeviceSet == -1 ? string.Empty : DeviceSet.ToString(CultureInfo.InvariantCulture),
                MessageCode == MessageCode.Empty ? string.Empty : MessageCode.ToString(),
                InitiationData == null ? "null" : InitiationData.ToString());
        }

        /// <summary>
        /// Raises PropertyChanged for propName. The handler is copied to a local first, so a
        /// subscriber removed on another thread between the null check and the call cannot cause a
        /// null invocation. The auto-properties here do not call it, so the event fires only when
        /// this method is called explicitly.
        /// </summary>
        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region IEquatable implementation

        /// <summary>
        /// Null-safe equality matching the != operator: two nulls are equal, one null is not, and
        /// otherwise Equals decides.
        /// </summary>
        public static bool operator ==(LogbookComment left, LogbookComment right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Hashes six fields, each of which Equals also compares, so two comments that Equals
        /// treats as equal feed the same values into the hash. If any of these six changes while
        /// the object sits in a hashed collection, it stays filed under the old hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Hashing.Hash(LogbookEntryType, CommentTimeStamp, SmsObjectId, MessageCode, CommentString, EternalNumber);
        }

        /// <summary>
        /// Compares every data member in turn and returns false at the first difference; a null
        /// argument is never equal. Strings are compared by value, the four lists through
        /// ListsEqual and the other types through their own != operators. Update modes take part,
        /// so two comments with the same content but different modes are not equal.
        /// </summary>
        public bool Equals(LogbookComment other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // The transmission text is compared like any other field, so a comment carrying it
            // differs from the same comment without it.
            if (UpdateForMidAsStrg != other.UpdateForMidAsStrg)
            {
                return false;
            }

            // Order matters here: the same ids in a different order make the comments unequal.
            if (!ListsEqual(CentralSmsObjectIds, other.CentralSmsObjectIds))
            {
                return false;
            }

            if (LogbookEntryType != other.LogbookEntryType)
            {
                return false;
            }

            // Time stamps, object ids, event ids and initiation data are compared with their own
            // types' != operators.
            if (CommentTimeStamp != other.CommentTimeStamp)
            {
                return false;
            }

            if (SmsObjectId != other.SmsObjectId)
            {
                return false;
            }

            if (DeviceSet != other.DeviceSet)
            {
                return false;
            }

            if (MessageCode != other.MessageCode)
            {
                return false;
            }

            if (DisplayCategory != other.DisplayCategory)
            {
                return false;
            }

            if (LocationText != other.LocationText)
            {
                return false;
            }

            if (StatusText != other.StatusText)
            {
                return false;
            }

            if (PortText != other.PortText)
            {
                return false;
            }

            if (DeviceSetText != other.DeviceSetText)
            {
                return false;
            }

            if (!ListsEqual(Abbreviations, other.Abbreviations))
            {
                return false;
            }

            if (!ListsEqual(AbbreviationLocationTexts, other.AbbreviationLocationTexts))
            {
                return false;
            }

            if (AbbreviationUpdateMode != other.AbbreviationUpdateMode)
            {
                return false;
            }

            if (!ListsEqual(Explanations, other.Explanations))
            {
                return false;
            }

            if (!ListsEqual(ExplanationLocationTexts, other.ExplanationLocationTexts))
            {
                return false;
            }

            if (ExplanationUpdateMode != other.ExplanationUpdateMode)
            {
                return false;
            }

            if (CommentString != other.CommentString)
            {
                return false;
            }

            if (CommentStringUpdateMode != other.CommentStringUpdateMode)
            {
                return false;
            }

            if (AlarmCount != other.AlarmCount)
            {
                return false;
            }

            if (AlarmCountUpdateMode != other.AlarmCountUpdateMode)
            {
                return false;
            }

            if (UplinkEventId != other.UplinkEventId)
            {
                return false;
            }

            if (UplinkLogbookMode != other.UplinkLogbookMode)
            {
                return false;
            }

            if (DownlinkEventId != other.DownlinkEventId)
            {
                return false;
            }

            if (DownlinkLogbookMode != other.DownlinkLogbookMode)
            {
                return false;
            }

            if (CommentingDownlinkAtTriggering != other.CommentingDownlinkAtTriggering)
            {
                return false;
            }

            if (CommentedDownlinkBelongingToUplink != other.CommentedDownlinkBelongingToUplink)
            {
                return false;
            }

            // A comment not yet stored keeps EternalNumber -1, so it is unequal to an otherwise
            // identical comment that carries a database number.
            if (EternalNumber != other.EternalNumber)
            {
                return false;
            }

            if (InitiationData != other.InitiationData)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares two lists item by item; null equals only null.
        /// </summary>
        private static bool ListsEqual<T>(List<T> left, List<T> right)
        {
            // Example: [a, b] against [a, b] is true and against [b, a] is false, while null
            // against an empty list is false. Elements are compared with the default equality
            // comparer of T.
            return left == null ? right == null : right != null && left.SequenceEqual(right);
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for other types instead of throwing, so any
            // non-LogbookComment, like null, is unequal.
            var castedObj = obj as LogbookComment;
            if (castedObj == null)
            {
                return false;
            }
            return Equals(castedObj);
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// MemberwiseClone copies fields one level deep: the clone shares the same list instances
        /// and referenced objects, so adding to the clone's Abbreviations also changes the
        /// original. The PropertyChanged delegate field is copied too, so existing subscribers also
        /// receive events raised on the clone.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
