/*
 * Marker attribute with no members; only its presence on a member carries meaning.
 */
using System;

namespace DataAccess
{
    public class LineIdAttribute : Attribute { }
}
