/*
 * Base record for a person: id, names, note, address, and any number of email addresses and phone
 * numbers, all virtual so derived types can override them.
 */
using System.Collections.Generic;

namespace BelriNex.Models
{
    public class PersonModel : IModel
    {
        #region Properties

        public virtual string Id { get; set; }
        public virtual string Forename { get; set; }
        public virtual string Surname { get; set; }
        public virtual string Note { get; set; }
        public virtual AddressModel Address { get; set; }
        public virtual IEnumerable<string> EmailAddresses { get; set; }
        public virtual IEnumerable<string> PhoneNumbers { get; set; }

        #endregion Properties
    }
}
