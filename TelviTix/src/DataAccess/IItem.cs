/*
 * Contract for items exposing a read-only identifier of generic type.
 */
namespace DataAccess {
	public interface IItem<TId>
	{
		TId Id { get; }
	}
}
