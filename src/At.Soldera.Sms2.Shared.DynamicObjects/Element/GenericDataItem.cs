/*
 * Holds one named value with an id, a uint attribute, extra info and a timestamp as a serializable
 * data contract. The KnownType list lets the data contract serializer round-trip a Value or Info
 * that holds an SmsObjectId or one of the listed array types. Clone copies an item field by field.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [KnownType(typeof(SmsObjectId))]
    [KnownType(typeof(long[]))]
    [KnownType(typeof(ulong[]))]
    [KnownType(typeof(object[]))]
    [KnownType(typeof(int[]))]
    [KnownType(typeof(uint[]))]
    [KnownType(typeof(float[]))]
    [KnownType(typeof(double[]))]
    [KnownType(typeof(string[]))]
    [KnownType(typeof(DateTime[]))]
    [DataContract]
    public class GenericDataItem
    {
        /// <summary>
        /// Copies every data member into a new item, and Value and Info are assigned by reference,
        /// so a mutable object stored there is shared with the source. A null argument yields a
        /// placeholder item with Id -1 and Name "clone-null" rather than null.
        /// </summary>
        public static GenericDataItem Clone(GenericDataItem item)
        {
            return item != null
                       ? new GenericDataItem {Id = item.Id, Name = item.Name, Value = item.Value, Attribut = item.Attribut, Info = item.Info, TimeStamp = item.TimeStamp}
                       : new GenericDataItem {Id = -1, Name = "clone-null"};
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Typed as object, so the serializer can only handle runtime types it already knows or the
        /// KnownType list names, such as a double[] or an SmsObjectId.
        /// </summary>
        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public object Info { get; set; }

        [DataMember]
        public uint Attribut { get; set; }

        [DataMember]
        public Base.DateTimeWithTimeZoneInfo TimeStamp { get; set; }

        public override string ToString()
        {
            return string.Format("{0}-{1}; value = {2}; attribute = {3}; time = {4}", Id, Name, Value, Attribut, TimeStamp);
        }
    }
}
