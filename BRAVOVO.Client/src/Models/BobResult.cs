/*
 * Carries an error code and description together with the key and type of the affected object.
 */
namespace BRAVOVO.Client.Models
{
    public class BobResult
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public object ObjectKey { get; set; }
        public string ObjectType { get; set; }
    }
}
