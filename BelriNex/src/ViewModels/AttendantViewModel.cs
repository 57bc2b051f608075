namespace BelriNex.ViewModels
{
    /// <summary>
    /// An attendant of the group.
    /// </summary>
    public class AttendantViewModel : PersonViewModel
    {
    }
}
