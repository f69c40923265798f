/*
 * Attribute that stores a single Type supplied at construction and exposes it read-only as
 * ItemType.
 */
using System;

namespace DataAccess
{
    public class CollectionOfAttribute : Attribute
    {
        protected Type itemType;

        public Type ItemType => itemType;

        public CollectionOfAttribute(Type itemType) { this.itemType = itemType; }
    }
}
