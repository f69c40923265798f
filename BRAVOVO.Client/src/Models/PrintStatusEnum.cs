/*
 * Three print states numbered by order: psNo = 0, which is the default, psYes = 1 and psAmended =
 * 2, with identical text for both serializers.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum PrintStatusEnum
    {

        [EnumMember(Value = "psNo")]
        [XmlEnum(Name = "psNo")]
        psNo,

        [EnumMember(Value = "psYes")]
        [XmlEnum(Name = "psYes")]
        psYes,

        [EnumMember(Value = "psAmended")]
        [XmlEnum(Name = "psAmended")]
        psAmended
    } //PrintStatusEnum
}
