/*
 * Pairs an object type with a key as a data contract. The fields are set only by the constructor
 * or by serialization, and the public properties are read-only.
 */
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public class BobData
    {
        [DataMember]
        protected BoObjectTypes objectType;

        [DataMember]
        protected object objectKey;

        public BobData() { }
        public BobData(BoObjectTypes objectType, object objectKey)
        {
            this.objectType = objectType;
            this.objectKey = objectKey;
        }

        public BoObjectTypes ObjectType => objectType;
        public object ObjectKey => objectKey;
    }
}
