using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// Writes an object as a BSON document with one element per instance field, public or not,
    /// skipping fields marked NonSerialized. Reads it back by matching element names to field
    /// names.
    /// </summary>
    public class StructBsonSerializer : IBsonSerializer
    {
        /// <summary>
        /// Access goes through lockobject; entries are keyed by the type's simple Name.
        /// </summary>
        private Dictionary<String, FieldInfo[]> types = new Dictionary<string, FieldInfo[]>();
        private readonly object lockobject = new object();

        public StructBsonSerializer(Type valueType)
        {
            this.ValueType = valueType;
        }

        public Type ValueType { get; private set; }

        public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
        {
            var bsonWriter = context.Writer;
            var nominalType = args.NominalType;
            //Prüfen ob nullable
            var underlyingtype = Nullable.GetUnderlyingType(nominalType);
            if (underlyingtype != null)
            {
                //Enum ! da ein Enum bei GetFields auch das backing Field enum_value__ liefert
                var propfields = GetFields(nominalType);
                // Only a type with exactly two fields, the second named value, is unwrapped here.
                // Any other nullable shape falls through and is written as a document.
                if(propfields.Count() == 2 && propfields[1].Name.ToLower() == "value")
                {
                    //Nullable Type
                    var valueProp = nominalType.GetProperty("Value");
                    // A null value is written as BSON null rather than as an empty document.
                    var internalvalue = value == null ? null : valueProp.GetValue(value,null);

                    if (internalvalue == null)
                    {
                        bsonWriter.WriteNull();
                        return;
                    }

                    // This recurses with the runtime type of the inner value, which is not
                    // nullable, so the call takes the document path.
                    Serialize(context, new BsonSerializationArgs(internalvalue.GetType(), false, false), internalvalue);
                    return;
                }
            }

            FieldInfo[] fields = GetFields(nominalType);

            bsonWriter.WriteStartDocument();

            foreach (var fieldInfo in fields)
            {
                bsonWriter.WriteName(fieldInfo.Name);
                // Each field goes through the registered serializer for its declared type, so
                // nested members use their own serializers.
                BsonSerializer.Serialize(bsonWriter, fieldInfo.FieldType, fieldInfo.GetValue(value));
            }

            bsonWriter.WriteEndDocument();
        }

        public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            var bsonReader = context.Reader;
            var actualType = Nullable.GetUnderlyingType(args.NominalType) ?? args.NominalType;
            if (bsonReader.GetCurrentBsonType() == BsonType.Null)
            {
                bsonReader.ReadNull();
                return null;
            }

            // For a nullable nominal type, the underlying type is built. Activator.CreateInstance
            // needs a parameterless constructor, which structs always have.
            var retObj = Activator.CreateInstance(actualType);

            bsonReader.ReadStartDocument();
            
            while (bsonReader.ReadBsonType() != BsonType.EndOfDocument)
            {
                var elementName = bsonReader.ReadName();

                // The lookup uses the same binding flags as AddFieldsToCollection, so the names
                // written by Serialize are found again.
                var field = actualType.GetField(elementName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

                if (field != null) //ignore unknown types ! -> für Versionsunterschiede
                {
                    var value = BsonSerializer.Deserialize(bsonReader, field.FieldType);
                    // retObj is boxed, so SetValue changes the instance that is returned, even
                    // when actualType is a struct.
                    field.SetValue(retObj, value);
                }
                else
                {
                    // Elements without a matching field are skipped instead of failing, so
                    // documents with extra elements still load.
                    bsonReader.SkipValue();
                }
            }

            bsonReader.ReadEndDocument();

            return retObj;

        }

        private FieldInfo[] GetFields(Type nominalType)
        {
            lock (lockobject)
            {
                if (types.ContainsKey(nominalType.Name))
                    return types[nominalType.Name];

                return AddFieldsToCollection(nominalType);
            }
        }

        /// <summary>
        /// Call this only while holding lockobject, because it mutates types.
        /// </summary>
        private FieldInfo[] AddFieldsToCollection(Type nominalType)
        {
            List<FieldInfo> retList = new List<FieldInfo>();
           
            var nominalTypeFields = nominalType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var field in nominalTypeFields)
            {
                if(!field.IsNotSerialized)
                    retList.Add(field);
            }

            // Dictionary.Add throws on a duplicate name; both callers check ContainsKey under the
            // same lock first.
            types.Add(nominalType.Name, retList.ToArray());

            // This re-enters lockobject, which Monitor allows on the same thread. The entry now
            // exists, so the cached array is returned.
            return GetFields(nominalType);
        }

        private FieldInfo GetField(Type nominalType, String fieldname)
        {
            lock (lockobject)
            {
                if (!types.ContainsKey(nominalType.Name))
                {
                    AddFieldsToCollection(nominalType);
                }

                var fields = GetFields(nominalType);

                foreach (var fieldInfo in fields)
                {
                    if (fieldInfo.Name == fieldname)
                        return fieldInfo;
                }

                throw new KeyNotFoundException(string.Format("Cannot find fieldname {0} from type {1}", fieldname, nominalType.Name));
            }
        }

        public bool GetDocumentId(object document, out object id, out Type nominalType, out IIdGenerator generator)
        {
            // Types handled here carry no document id, so any id access throws.
            throw new NotSupportedException();
        }

        public void SetDocumentId(object document, object id)
        {
            throw new NotSupportedException();
        }
    }
}
