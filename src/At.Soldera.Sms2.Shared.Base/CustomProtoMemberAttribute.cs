namespace At.Soldera.Sms2.Shared.Base
{
    using System;

    /// <summary>
    /// Marks a property or field as a member of the SMS2 proto serialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class CustomProtoMemberAttribute : Attribute
    {
        /// <summary>
        /// Inherited is true, so the mark is also found on overriding members when attributes are
        /// read with inheritance. Order defaults to 0.
        /// </summary>
        public CustomProtoMemberAttribute(int order = 0, bool isRequired = false)
        {
            this.Order = order;
            this.IsRequired = isRequired;
        }

        /// <summary>
        /// Gets or sets the position of the member in the serialized data.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the member must be present.
        /// </summary>
        public bool IsRequired { get; set; }
    }
}
