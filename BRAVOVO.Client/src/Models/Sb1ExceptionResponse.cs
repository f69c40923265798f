/*
 * An XML error response whose exception comes from Sb1Fault when that is present and returns one,
 * and otherwise from the base class. CopyFrom copies every property, cloning the inner response
 * and the fault instead of sharing them.
 */
using System.Xml.Serialization;

namespace BRAVOVO.Client.Models
{
    [XmlRoot(ElementName = "Error", Namespace = "")]
    public class Sb1ExceptionResponse : TelviTix.ExceptionResponse<Sb1ExceptionResponse>
    {
        public Sb1ExceptionResponse() { }

        public Sb1Fault Sb1Fault { get; set; }

        public override System.Exception CreateException() => Sb1Fault?.CreateException() ?? base.CreateException();

        protected override void CopyFrom(Sb1ExceptionResponse obj)
        {
            Message = obj.Message;
            MessageDetail = obj.MessageDetail;
            ExceptionMessage = obj.ExceptionMessage;
            ExceptionType = obj.ExceptionType;
            StackTrace = obj.StackTrace;
            InnerException = (Sb1ExceptionResponse)obj.InnerException?.Clone();
            Sb1Fault = obj.Sb1Fault?.Clone();
        }
    }
}
