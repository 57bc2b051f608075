/*
 * A group member type that adds nothing to GroupMemberModel beyond being its own distinct type.
 */
namespace BelriNex.Models
{
    public class AttendantModel : GroupMemberModel
    {
        #region Constructors

        public AttendantModel()
        {
        }

        #endregion Constructors
    }
}
