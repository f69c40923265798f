/*
 * Attribute naming the foreign key and relationship kind that tie a collection to its parent; the
 * key is either given directly or derived from the parent type.
 */
using System;
using System.Linq;
using System.Reflection;

namespace DataAccess
{
    public class SubCollectionAttribute : Attribute
    {
        protected string foreignKey;
        protected ObjectRelationship relationship;

        public string ForeignKey => foreignKey;
        public ObjectRelationship Relationship => relationship;

        public SubCollectionAttribute(string foreignKey, ObjectRelationship relationship)
        {
            this.foreignKey = foreignKey ?? throw new ArgumentNullException();
            this.relationship = relationship;
        }
        public SubCollectionAttribute(Type parentType, ObjectRelationship relationship = ObjectRelationship.OneToMany)
        {
            // The key is the parent's type name plus the name of its first public property flagged
            // as primary key, so Order with key ID gives "OrderID"; First throws when no property
            // is flagged.
            string pk = parentType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .First(item => item.GetCustomAttribute<QueryParameterAttribute>()?.IsPrimaryKey == true)?.Name;
            foreignKey = parentType.Name + pk;
            this.relationship = relationship;
        }
    }
}
