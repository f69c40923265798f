using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
    /// <summary>
    /// Definition of a user field of a table, as the service describes it; Name is given without
    /// the "U_" prefix.
    /// </summary>
    [DataContract]
    public class Field
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public BoFieldTypes Type { get; set; }
        [DataMember] public BoFldSubTypes SubType { get; set; }
        [DataMember] public int Size { get; set; }
        [DataMember] public object DefaultValue { get; set; }
        /// <summary>
        /// Key of the valid value that is the default, for fields with a list of valid values.
        /// </summary>
        [DataMember] public string DefaultStrValue { get; set; }
        [DataMember] public ValidValues ValidValues { get; set; } = new ValidValues();
    }

    /// <summary>
    /// One allowed value of a user field: the stored value and the key shown for it.
    /// </summary>
    [DataContract]
    public class ValidValue
    {
        public ValidValue() { }
        public ValidValue(string key, object value)
        {
            Key = key;
            Value = value;
        }

        [DataMember] public string Key { get; set; }
        [DataMember] public object Value { get; set; }

        public override string ToString() => Key;
    }

    /// <summary>
    /// The valid values of a field, reachable by key.
    /// </summary>
    [CollectionDataContract(ItemName = "ValidValue")]
    public class ValidValues : KeyedCollection<string, ValidValue>
    {
        protected override string GetKeyForItem(ValidValue item) => item.Key;
    }
}
