using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Services
{
    /// <summary>
    /// Interface of the ContactsService
    /// </summary>
    public interface IContactsService
    {

        /// <summary>
        /// Gets a specific contact by his id
        /// </summary>
        /// <param name="contactId">The id of the requested contact</param>
        Contact GetContact(string contactId);
    }
}
