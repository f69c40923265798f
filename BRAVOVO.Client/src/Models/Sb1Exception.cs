/*
 * An external exception that can also carry the object type, key and transaction type involved.
 * The BoObjectTypes and BobData constructors turn the type into its integer written as a string.
 * Detail formats these together with the error code. Message appends Detail on a new line unless
 * it is already there, and ExtendedMessage also adds the inner exception's message.
 */
using System;
using System.Runtime.InteropServices;

namespace BRAVOVO.Client.Models
{
    public class Sb1Exception : ExternalException
    {
        protected string objectType;
        protected object objectKey;
        protected string transType;

        public Sb1Exception(string message, Exception innerException) : base(message, innerException) { }
        public Sb1Exception(string message, int code) : base(message, code) { }
        public Sb1Exception(string objectType, object objectKey, string transType, string message, Exception innerException) : base(message, innerException)
        {
            this.objectType = objectType;
            this.objectKey = objectKey;
            this.transType = transType;
        }
        public Sb1Exception(string objectType, object objectKey, string transType, string message, int code) : base(message, code)
        {
            this.objectType = objectType;
            this.objectKey = objectKey;
            this.transType = transType;
        }
        public Sb1Exception(BoObjectTypes objectType, object objectKey, string transType, string message, Exception innerException)
            : this(((int)objectType).ToString(), objectKey, transType, message, innerException) { }
        public Sb1Exception(BoObjectTypes objectType, object objectKey, string transType, string message, int code)
            : this(((int)objectType).ToString(), objectKey, transType, message, code) { }
        public Sb1Exception(BobData id, string transType, string message, Exception innerException)
            : this(((int)id.ObjectType).ToString(), id.ObjectKey, transType, message, innerException) { }
        public Sb1Exception(BobData id, string transType, string message, int code)
            : this(((int)id.ObjectType).ToString(), id.ObjectKey, transType, message, code) { }

        public string ObjectType => objectType;
        public object ObjectKey => objectKey;
        public string TransType => transType;
        /// <summary>
        /// Empty when ErrorCode is 0. For example, code 5, type "2", transaction "U" and key 7 give
        /// "[5-2-U-7]", while an empty type gives just "[5]".
        /// </summary>
        public string Detail => ErrorCode == 0 ? "" : $"[{ErrorCode}{(string.IsNullOrEmpty(ObjectType) ? "" : $"-{ObjectType}-{TransType ?? ""}-{ObjectKey ?? ""}")}]";

        public override string Message
        {
            get
            {
                string detail = Detail;
                // The EndsWith check stops Detail from being appended twice when the base message
                // already ends with it. An empty Detail always matches, so the base message is
                // returned unchanged.
                return base.Message.EndsWith(detail) ? base.Message : base.Message + (0 < detail?.Length ? Environment.NewLine + detail : "");
            }
        }
        public virtual string ExtendedMessage()
        {
            string detail = Detail;
            // Removes a trailing new line plus Detail from the base message, so the detail can be
            // placed after the inner message instead.
            string msg1 = 0 < detail.Length && base.Message.EndsWith(Environment.NewLine + detail) ? base.Message.Substring(0, base.Message.Length - detail.Length - Environment.NewLine.Length) : base.Message;
            // Adds the inner message only when there is one and it differs from the base message,
            // giving for example "Save failed -> timeout".
            string msg2 = InnerException == null || base.Message == InnerException.Message ? "" : $" -> {InnerException.Message}";
            return $"{msg1}{msg2}{(0 < detail?.Length ? Environment.NewLine + detail : "")}";
        }
    }
}
