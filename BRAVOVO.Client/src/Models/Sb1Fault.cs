using System;

namespace BRAVOVO.Client.Models
{
    /// <summary>
    /// The ERP error inside an error reply; CreateException rebuilds the Sb1Exception the service
    /// raised.
    /// </summary>
    [Serializable]
    public class Sb1Fault
    {
        public string ObjectType { get; set; }
        public string ObjectKey { get; set; }
        public string TransType { get; set; }
        public string Message { get; set; }
        public int ErrorCode { get; set; }

        public Sb1Fault Clone() => (Sb1Fault)MemberwiseClone();

        public Exception CreateException() => new Sb1Exception(ObjectType, ObjectKey, TransType, Message, ErrorCode);
    }
}
