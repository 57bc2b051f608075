/*
 * A group member that also carries a separate contact person, itself a full person record.
 */
namespace BelriNex.Models
{
    public class CarolerModel : GroupMemberModel
    {
        #region Properties

        public PersonModel ContactPerson { get; set; }

        #endregion Properties

        #region Constructors

        public CarolerModel()
        {
        }

        #endregion Constructors
    }
}
