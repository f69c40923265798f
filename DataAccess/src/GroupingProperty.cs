/*
 * Describes a field that results can be grouped by, found through public properties of a parameter
 * object that carry a QueryParameterAttribute with GroupingProperty set. Equality and hashing use
 * Name alone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace DataAccess
{
    public class GroupingProperty
    {
        public static IEnumerable<GroupingProperty> GetGroupingProperties(Object parameters)
        {
            // A null parameter object yields an empty sequence, and results are produced lazily as
            // they are enumerated.
            if (parameters != null)
                foreach (var propInfo in parameters.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    var queryAttribute = propInfo.GetCustomAttribute<QueryParameterAttribute>();

                    if (queryAttribute != null)
                    {
                        // The attribute's FieldName takes precedence, and the property name is
                        // used when it is null.
                        var propertyName = queryAttribute?.FieldName ?? propInfo.Name;
                        if (queryAttribute.GroupingProperty)
                            yield return new GroupingProperty(propertyName, queryAttribute.Description);
                    }
                }
        }

        public GroupingProperty()
        {

        }

        public GroupingProperty(string name, string description)
        {
            Name = name;
            Description = description;
        }



        public string Name { get; set; }
        public string Description { get; set; }
        public override string ToString()
        {
            return Description;
        }

        public override bool Equals(object obj)
        {
            GroupingProperty gp = obj as GroupingProperty;
            return gp != null && gp.Name == Name;
        }

        public override int GetHashCode()
        {
            // Hashes the CRC-32 of the name's bytes in the system default encoding, with a null
            // Name treated as empty.
            return unchecked((int)DamienG.Security.Cryptography.Crc32.Compute(Encoding.Default.GetBytes(Name ?? string.Empty)));
        }
    }
}
