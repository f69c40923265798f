/*
 * Generic creation contract; the class constraint restricts T to reference types.
 */
namespace TelviTix
{
    public interface IFactory<T> where T:class
    {
        T Create();
    }
}
