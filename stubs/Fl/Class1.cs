// Stand-in for the external library "Fl", which no registry serves. The project only imports
// Fl.Class1 (using static) and calls none of its members, so the class is empty.
namespace Fl
{
    public static class Class1
    {
    }
}
