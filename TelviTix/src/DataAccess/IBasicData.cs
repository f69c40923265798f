/*
 * Paging settings: an optional result cap and a search direction.
 */
namespace DataAccess {
	public interface IBasicData
	{
		ushort? MaxResults { get; set; }
		SearchDirection SearchDirection { get; }
	}

	public enum SearchDirection { None, Forward, Backward }
}
