namespace At.Soldera.Sms2.Shared.Utils.Configuration
{
    /// <summary>
    /// A hi entity (the central that routes objects) as given in a configuration.
    /// </summary>
    public class HiElement
    {
        /// <summary>
        /// Stays null when the configuration gives no id.
        /// </summary>
        public SmsObjectIdElement SmsObjectId { get; set; }
    }
}
