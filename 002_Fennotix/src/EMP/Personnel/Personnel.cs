namespace Fennotix.EMP.Personnel
{
    // The personnel classes of the program; AssignedTimeClock names the namespace, none of its
    // types is used by the library yet.
}
