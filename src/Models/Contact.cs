/*
 * Immutable contact record that holds an identifier and a single display name.
 */
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.Models
{
    public sealed class Contact
    {
        private string _id;
        private string _displayName;

        public Contact(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        /// <summary>
        /// The display name is built from the three name parts by StringUtils.ConcatSeparated, and
        /// only the joined form is kept, so the separate parts cannot be read back later.
        /// </summary>
        public Contact(string id, string firstName, string middleName, string lastName)
        {
            Id = id;
            DisplayName = StringUtils.ConcatSeparated(firstName, middleName, lastName);
        }

        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            private set { _displayName = value; }
        }
    }
}
