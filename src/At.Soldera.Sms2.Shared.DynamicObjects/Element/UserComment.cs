using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using At.Soldera.Sms2.Shared.Utils;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    /// <summary>
    /// A comment text plus optional initiation data. PropertyChanged is never raised by this
    /// class's own setters.
    /// </summary>
    [Serializable]
    [BsonIgnoreExtraElements]
    [DataContract]
    [CustomProtoContract(includeTypesAutomatically: true)]
    public class UserComment : IEquatable<UserComment>, ICloneable, INotifyPropertyChanged
    {
        [DataMember]
        [CustomProtoMember(Order = 1, IsRequired = true)]
        public string CommentString { get; set; }

        [DataMember]
        [CustomProtoMember(Order = 2, IsRequired = false)]
        public InitiationData InitiationData { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UserComment" /> class.
        /// </summary>
        public UserComment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserComment" /> class.
        /// </summary>
        /// <param name="userComment">The user comment.</param>
        public UserComment(UserComment userComment)
        {
            this.CommentString = userComment.CommentString;
            if (userComment.InitiationData != null)
            {
                this.InitiationData = new InitiationData(userComment.InitiationData);
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserComment" /> class.
        /// </summary>
        /// <param name="commentString">The comment string.</param>
        /// <param name="initiationData">The initiation data.</param>
        public UserComment(string commentString, InitiationData initiationData)
        {
            this.CommentString = commentString;
            this.InitiationData = initiationData;
        }

        /// <summary>
        ///     Implements the operator &lt;&gt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(UserComment left, UserComment right)
        {
            // Two nulls are not unequal, and null is always unequal to an instance.
            if (ReferenceEquals(left, null)) { return !ReferenceEquals(right, null); }
            return !left.Equals(right);
        }

        /// <summary>
        ///     Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("<UserComment: \"{0}\" (InitiationData:{1})>", this.CommentString, this.InitiationData);
        }

        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Subscribers are not carried through binary serialization, so after deserialization the
        /// event has no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            // The handler is read into a local once, so an unsubscribe between the null check and
            // the call cannot null it.
            var changed = this.PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        #region EqualityComparer
        /// <summary>
        ///     Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(UserComment left, UserComment right)
        {
            if (ReferenceEquals(left, null)) { return ReferenceEquals(right, null); }
            return left.Equals(right);
        }

        /// <summary>
        ///     Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        ///     A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public override int GetHashCode()
        {
            // Uses the same two fields as Equals.
            return Hashing.Hash(this.CommentString, this.InitiationData);
        }

        /// <summary>
        ///     Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="UserComment" /> to compare with.</param>
        /// <returns>
        ///     <c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(UserComment other)
        {
            // die Prüfungen
            if (ReferenceEquals(other, null)) { return false; }

            // CommentString is compared ordinally, and null equals only null.
            if (this.CommentString != other.CommentString) { return false; }
            // InitiationData is compared with the != operator as declared for that type.
            if (this.InitiationData != other.InitiationData) { return false; }

            return true;
        }

        /// <summary>
        ///     Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public override bool Equals(object obj)
        {
            var other = obj as UserComment;
            if (other == null) { return false; }
            return this.Equals(other);
        }

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // This is a shallow copy: CommentString and InitiationData are shared with the source,
            // and so are the current event subscribers.
            return this.MemberwiseClone();
        }
        #endregion
    }
}
