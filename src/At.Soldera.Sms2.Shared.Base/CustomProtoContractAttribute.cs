namespace At.Soldera.Sms2.Shared.Base
{
    using System;

    /// <summary>
    /// Marks a class or struct as a contract for the SMS2 proto serialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class CustomProtoContractAttribute : Attribute
    {
        /// <summary>
        /// Inherited is false, so a class derived from a contract is not a contract itself unless
        /// it carries this attribute too.
        /// </summary>
        public CustomProtoContractAttribute(bool includeTypesAutomatically = false)
        {
            this.IncludeTypesAutomatically = includeTypesAutomatically;
        }

        /// <summary>
        /// Gets a value indicating whether derived and member types are included automatically.
        /// </summary>
        public bool IncludeTypesAutomatically { get; private set; }
    }
}
