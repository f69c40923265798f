namespace Sheriff.Models.Interfaces
{
    /// <summary>
    /// A view model whose service order is signed for an activity.
    /// </summary>
    public interface IActivityCode
    {
        int ActivityCode { get; }
    }
}
