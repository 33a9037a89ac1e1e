/*
 * Carries one user comment change for an object's device set and event, together with whether to
 * propagate it, a session id to leave out, a central timestamp and a downlink flag.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using System.Xml.Serialization;
	using Element;
	using Message;
	using Base;

	public class UserCommentUpdate
	{
		public SmsObjectId ObjectId { get; private set; }
		public int DeviceSet { get; private set; }
		public EventId EventId { get; private set; }
		public UserComment UserComment { get; private set; }
		public bool DoPropagate { get; private set;  }
		public string ExcludeSessionId { get; private set; }
		/// <summary>
		/// Only this timestamp and ForDownlink can change after construction; everything else is
		/// fixed by the constructors.
		/// </summary>
		public DateTimeWithTimeZoneInfo CentralTimeStamp { get; set;  }


		public bool ForDownlink { get; set; }

		/// <summary>
		/// Object id, event id and comment are rebuilt as new instances, while the timestamp and
		/// session id are shared with the source.
		/// </summary>
		public UserCommentUpdate(UserCommentUpdate userCommentUpdate)
		{
			ObjectId = new SmsObjectId(userCommentUpdate.ObjectId);
			DeviceSet = userCommentUpdate.DeviceSet;
			EventId = new EventId(userCommentUpdate.EventId);
			UserComment = new UserComment(userCommentUpdate.UserComment);
			DoPropagate = userCommentUpdate.DoPropagate;
			ExcludeSessionId = userCommentUpdate.ExcludeSessionId;
			CentralTimeStamp = userCommentUpdate.CentralTimeStamp;
			ForDownlink = userCommentUpdate.ForDownlink;
		}

		public UserCommentUpdate(SmsObjectId obj, int deviceset, EventId eventId, UserComment userComment, bool doPropagate, string excludeSessionId, DateTimeWithTimeZoneInfo centralTimeStamp)
		{
			ObjectId = obj;
			DeviceSet = deviceset;
			EventId = eventId;
			UserComment = userComment;
			DoPropagate = doPropagate;
			ExcludeSessionId = excludeSessionId;
			CentralTimeStamp = centralTimeStamp;
			// The shorter constructor always produces a non-downlink update.
			ForDownlink = false;
		}

		public UserCommentUpdate(SmsObjectId obj, int deviceset, EventId eventId, UserComment userComment, bool doPropagate, string excludeSessionId, DateTimeWithTimeZoneInfo centralTimeStamp, bool forDownlink)
		{
			ObjectId = obj;
			DeviceSet = deviceset;
			EventId = eventId;
			UserComment = userComment;
			DoPropagate = doPropagate;
			ExcludeSessionId = excludeSessionId;
			CentralTimeStamp = centralTimeStamp;
			ForDownlink = forDownlink;
		}

		public override string ToString()
		{
			// Leaves out the comment itself and the propagation settings.
			return string.Format("ObjId: {0} DS: {1} EvId:{2}", ObjectId, DeviceSet, EventId);
		}
	}
}
