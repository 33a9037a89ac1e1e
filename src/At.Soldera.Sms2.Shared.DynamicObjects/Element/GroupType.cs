namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    /// <summary>
    ///     A manifestation of all groups of objects that were known in GMSZE and IWS. Even inactive are groups of Sms1 objects
    ///     (historically!? what a mess...). <br />
    ///     Attention! A DotNet-Enum can't represent a bitmask. Therefore it is not possible to unite different kinds of
    ///     groups. Therefore, in PackAlarm, class PA_Data_Alarm_Group was utilized.  However, the rules
    ///     to shape bitmasks can be stolen.
    /// </summary>
    public enum GroupType
    {
        /// <summary>
        ///     Group are normally used to describe a alternative system access with one access per device,
        ///     where two doors are in parallel. A single access request gets opened one door of two.<br />
        ///     Note, that its values are not equal with the definitions from SMS1.
        /// </summary>
        GroupSingleOrLogic = 0x01,

        /// <summary>
        ///     Group are normally used to describe a alternative system access with one access per device,
        ///     where two doors are in parallel. A single access request opens the two doors.<br />
        ///     Note, that its values are not equal with the definitions from SMS1.
        /// </summary>
        GroupDoubleOrLogic = 0x02,

        /// <summary>
        ///     Group are normally used to describe a passage with two access per device: one client objects
        ///     leads to two devices attached to different access devices.<br />
        ///     Note, that its values are not equal with the definitions from SMS1.
        /// </summary>
        GroupAllAndLogic = 1000,

        /// <summary>
        /// Source and Destination have no SMS1 note. Like every member here, each is one whole
        /// value rather than a bit to combine: 0x01 and 0x02 sit low, the rest in the thousands.
        /// </summary>
        Source = 4000,

        /// <summary>
        /// 4100 is kept apart from Source (4000), and no two members share a number, so a new group
        /// needs a value not yet listed.
        /// </summary>
        Destination = 4100,

        /// <summary>
        ///     Unique group of objects independent of group of properties.<br />
        ///     Note, that its values are not equal with the definitions from SMS1.
        /// </summary>
        GroupUnique = 5000
    }
}
