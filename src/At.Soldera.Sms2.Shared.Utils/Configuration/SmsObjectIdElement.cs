namespace At.Soldera.Sms2.Shared.Utils.Configuration
{
    /// <summary>
    /// An SMS object id as given in a configuration.
    /// </summary>
    public class SmsObjectIdElement
    {
        /// <summary>
        /// Parts the configuration leaves out stay 0, and Item stays null.
        /// </summary>
        public int System { get; set; }

        public int ObjectType { get; set; }

        public int Customer { get; set; }

        public int Site { get; set; }

        public int Instance { get; set; }

        public string Item { get; set; }
    }
}
