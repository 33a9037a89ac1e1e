namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using System;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;

	using At.Soldera.Sms2.Shared.Base;
	using At.Soldera.Sms2.Shared.DynamicObjects.Element;
	using At.Soldera.Sms2.Shared.Utils.Collections;
	#region StateCacheObject 

	/// <summary>
	/// Basic/state class for state cache objects
	/// </summary>
	[DataContract]
	[CustomProtoContract(true)]
	public class StateCacheObject : IComparable<StateCacheObject>, INotifyPropertyChanged, IStateCacheObject
	{
		#region State change event handling



		/// <summary>
		/// State changed event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="state"></param>
		public delegate void StateChangedEventHandler(object sender, StateCacheState state);

		/// <summary>
		/// State changed event
		/// </summary>
		[field: NonSerialized]
		public event StateChangedEventHandler StateChanged;

		/// <summary>
		/// Fires state changed event
		/// </summary>
		/// <param name="state"></param>
		public virtual void OnStateChanged(StateCacheState state)
		{
			// Copying the handler to a local keeps a handler that unsubscribes after the null
			// check from causing a null invocation.
			StateChangedEventHandler sh = StateChanged;
			if (sh != null)
			{
				sh(this, state);
			}
		}

		#endregion

		#region PropertyChanged related code (primarily for client side)
		/// <summary>
		/// Property changed event
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The on property changed.
		/// </summary>
		/// <param name="propName">
		/// The property name.
		/// </param>
		public void OnPropertyChanged(string propName)
		{
			// The local copy serves the same purpose as in OnStateChanged.
			PropertyChangedEventHandler sh = PropertyChanged;
			if (sh != null)
			{
				sh(this, new PropertyChangedEventArgs(propName));
			}
		 }
	 #endregion

		#region Properties

		#region IStateCacheObject derived properties

		/// <summary>
		/// Unique id for object (pk)
		/// </summary>
		private SmsObjectId id;
		/// <summary>The id.</summary>
		[CustomProtoMember(Order = 1, IsRequired = true)]
		[DataMember]
		public SmsObjectId Id
		{
			get { return id; }
			set
			{
				// An equal id returns early, so no PropertyChanged is raised and the cached hash
				// is kept.
				if (value == id)
				{
					return;
				}

				id = value;
				// The cached hash belongs to the old id and must be dropped. An object already
				// stored in a hashed collection still sits in its old bucket.
				hashCode = null;
				this.OnPropertyChanged("Id");
			}
		}

		private ThreadSafeDispatcherAwareObservableCollection<StateCacheState> states;

		/// <summary>
		/// State list
		/// </summary>
		[CustomProtoMember(Order = 2, IsRequired = false)]
		[DataMember]
		public ThreadSafeDispatcherAwareObservableCollection<StateCacheState> States
		{
			get { return states; }
			set
			{
				// Handlers are removed from the old collection and its items before the new one is
				// attached, so replaced states no longer forward StateChanged here. Null leaves
				// the object with no collection and no subscriptions.
				if (states != null)
				{
					states.CollectionChanged -= this.StatesCollectionChanged;
					foreach (var scs in states)
					{
						scs.StateChanged -= this.StateCacheStateStateChanged;
					}
				}

				states = value;
				if (states != null)
				{
					states.CollectionChanged += this.StatesCollectionChanged;
					foreach (var scs in states)
					{
						scs.StateChanged += this.StateCacheStateStateChanged;
					}
				}
			}
		}

		/// <summary>
		/// Valid
		/// </summary>
		[IgnoreDataMember]
		public bool IsValid
		{
			// MaxValue means valid forever. Otherwise the object is valid only while Now is
			// strictly before validuntil.
			get { return validuntil == DateTimeWithTimeZoneInfo.MaxValue || validuntil > DateTimeWithTimeZoneInfo.Now; }
		}

		/// <summary>
		/// Valid
		/// </summary>
		[IgnoreDataMember]
		public bool IsValidForever
		{
			get { return validuntil == DateTimeWithTimeZoneInfo.MaxValue; }
		}
		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public StateCacheObject()
		{
			// Assigning through the property attaches the collection and item handlers. validuntil
			// starts at MaxValue, meaning valid forever.
			States = new ThreadSafeDispatcherAwareObservableCollection<StateCacheState>();
			validuntil = DateTimeWithTimeZoneInfo.MaxValue;
		}

		/// <summary>
		/// Method that is called whenever a member of the state collection changes
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		protected void StatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var newItems = e.NewItems;
			if (newItems != null)
			{
				// Only added items that are StateCacheState get a subscription; other items are
				// ignored.
				for (int i = 0; i < e.NewItems.Count; i++)
				{
					StateCacheState scs = newItems[i] as StateCacheState;
					if (scs != null)
					{
						scs.StateChanged += this.StateCacheStateStateChanged;
					}
				}
			}

			if (e.OldItems != null && e.OldItems.Count > 0)
			{
				foreach (StateCacheState scs in e.OldItems)
				{
					scs.StateChanged -= this.StateCacheStateStateChanged;
				}
			}

			// Subclasses are notified only after subscriptions match the collection's new
			// contents.
			this.StateCollectionChanged(e);
		}


		/// <summary>
		/// Method that is called whenever a member of the state collection changes
		/// </summary>
		/// <param name="e"></param>
		protected virtual void StateCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Called when a state of a member of the state collection of this object changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="state"></param>
		private void StateCacheStateStateChanged(object sender, StateCacheState state)
		{
			this.OnStateChanged(state);
		}
		#endregion

		#region Additional interface implementations

		/// <summary>
		/// Converts the given object to a string
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return string.Format("{0}", id);
		}

		/// <summary>
		/// Implementation of equals
		/// </summary>
		/// <param name="otherobj">Object to compare with</param>
		/// <returns>true in case of equality</returns>
		public bool Equals(StateCacheObject otherobj)
		{
			// Equality rests on id alone and is false when this id is null, so two objects without
			// an id are never equal.
			return !ReferenceEquals(otherobj, null) && !ReferenceEquals(id, null) && id.Equals(otherobj.Id);
		}

		/// <summary>
		/// Implementtation of equals
		/// </summary>
		/// <param name="obj">Object to compare with</param>
		/// <returns>true in case of equality</returns>
		public override bool Equals(object obj)
		{
			StateCacheObject scobj = obj as StateCacheObject;
			return Equals(scobj);
		}

		/// <summary>
		/// Cached hascode
		/// </summary>
		[NonSerialized]
		private int? hashCode = null;

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>
		/// The <see cref="int"/>.
		/// </returns>
		public override int GetHashCode()
		{
			if (!hashCode.HasValue)
			{
				// The value is cached until Id changes; the Id setter clears it.
				hashCode = id.GetHashCode();
			}
			return hashCode.Value;
		}

		/// <summary>
		/// Not equals operator overload
		/// </summary>
		/// <param name="left">left operand</param>
		/// <param name="right">right operand</param>
		/// <returns>true, if not equal</returns>
		public static bool operator !=(StateCacheObject left, StateCacheObject right)
		{
			return ReferenceEquals(left, null) ? !ReferenceEquals(right, null) : !left.Equals(right);
		}

		/// <summary>
		/// Equality operator overload
		/// </summary>
		/// <param name="left">left operand</param>
		/// <param name="right">right operand</param>
		/// <returns>true, if equal</returns>
		public static bool operator ==(StateCacheObject left, StateCacheObject right)
		{
			return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
		}

		/// <summary>
		/// Creates a plain state cache object without state and without message id
		/// </summary>
		/// <returns>created state cache object</returns>
		public IStateCacheObject CreateStateCacheObject()
		{
			// The new object gets no id and an empty state list and is valid forever; nothing is
			// copied from this instance.
			var scobj = new StateCacheObject();
			return scobj;
		}

		/// <summary>
		/// Sets timestamp (+/- timespan (0 ==> now)) for validity of this object
		/// </summary>
		/// <param name="timespan">+/- timespan in seconds (0 ==> now)</param>
		public void SetTimeSpan4Validity(int timespan)
		{
			// timespan is in seconds. A value of 30 keeps the object valid for 30 s, a negative
			// value makes it valid forever, and 0 sets validuntil to Now, so IsValid is false
			// immediately.
			if (timespan > 0)
			{
				validuntil = DateTimeWithTimeZoneInfo.Now + TimeSpan.FromSeconds(timespan);
				return;
			}
			if (timespan < 0)
			{
				validuntil = DateTimeWithTimeZoneInfo.MaxValue;
				return; 
			}
			/* timespan == 0 */
			validuntil = DateTimeWithTimeZoneInfo.Now;
		}

		/// <summary>
		/// Set timessapn to forever (max)
		/// </summary>
		public void SetValidityForever()
		{
			validuntil = DateTimeWithTimeZoneInfo.MaxValue;
		}

		/// <summary>
		/// Implements IComparable interface
		/// </summary>
		/// <param name="other">Other StateCacheObject instance</param>
		/// <returns>-1,0 or 1</returns>
		public int CompareTo(StateCacheObject other)
		{
			if (!ReferenceEquals(other, null))
			{
				// Objects are ordered by id. A null other sorts before this object.
				return id.CompareTo(other.id);
			}

			return 1; // other is null
		}
		#endregion

		#region Private fields
		/// <summary>
		/// Valid until timestamp used for cancel
		/// </summary>
		private DateTimeWithTimeZoneInfo validuntil;

		#endregion
	}

	#endregion
}
