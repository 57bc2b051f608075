/*
 * Visit and street states, assignment kinds, salutations; member names form AppResources keys, so
 * renaming one breaks its text lookup.
 */
namespace BelriNex.Models
{
    public enum VisitState
    {
        None = 0,
        Completed,
        NotMet
    }

    public enum StreetState
    {
        None = 0,
        InProgress,
        Completed
    }

    public enum AssignmentType
    {
        Complete = 0,
        Even,
        Odd,
        Partial,
        OnlyVisits
    }

    public enum Salutation
    {
        Family = 0,
        Mr,
        Mrs
    }
}
