namespace BRAVOVO.Client
{
    /// <summary>
    /// The full ERP client; the business-object collections are built with it.
    /// </summary>
    public interface ISb1Client : INonTransactableSb1Client
    {
    }
}
