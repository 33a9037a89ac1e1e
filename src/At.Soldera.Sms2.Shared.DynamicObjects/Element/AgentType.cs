namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    /// <summary>
    /// Object types of the agents of the video recording.
    /// </summary>
    public enum AgentType
    {
        /// <summary>
        /// The stream aggregator that groups the recorded segments.
        /// </summary>
        Staggregator = 1
    }
}
