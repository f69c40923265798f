/*
 * Extends BobChildDataRow with a settable object type name and key.
 */
namespace BRAVOVO.Client.Models
{
    public class BobDataRow : BobChildDataRow
    {
        public string ObjectType { get; set; }
        public object ObjectKey { get; set; }
    }
}
