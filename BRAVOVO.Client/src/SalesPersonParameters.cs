/*
 * Carries no settings and fills the parameters type argument of SalesPersons' base collection.
 */
namespace BRAVOVO.Client
{
    public class SalesPersonParameters
    {
        public SalesPersonParameters() { }
    }
}
