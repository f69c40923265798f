using System.Collections;

namespace DataAccess
{
    /// <summary>
    /// An object source seen without its item type, as a search control binds to it.
    /// </summary>
    public interface IObjectSource
    {
        string Filter { get; set; }
        SqlPaging Paging { get; set; }
        string[] ParamNames { get; set; }
        object[] ParamValues { get; set; }

        IEnumerable Query();

        object this[object id] { get; }
    }

    public enum ObjectRelationship { OneToOne, OneToMany, ManyToMany }
}
