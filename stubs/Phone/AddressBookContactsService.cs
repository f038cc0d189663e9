// Stand-in for the phone's address book (IContactsService): the contacts are read from a text file, one a line
// as "id;first name;middle name;last name", each time they are asked for, so a line removed from the file is a
// contact gone from the book.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Phone
{
    public sealed class AddressBookContactsService : IContactsService
    {
        private readonly string _file;

        public AddressBookContactsService(string file)
        {
            _file = file;
        }

        /// <summary>
        /// The whole book, as the contact picker lists it.
        /// </summary>
        public IList<Contact> Contacts
        {
            get
            {
                return File.ReadAllLines(_file).Where(line => line.Trim().Length > 0)
                    .Select(line => line.Split(';'))
                    .Select(parts => new Contact(parts[0].Trim(), parts[1].Trim(), parts[2].Trim(), parts[3].Trim()))
                    .ToList();
            }
        }

        public Contact GetContact(string contactId)
        {
            return Contacts.FirstOrDefault(contact => contact.Id == contactId);
        }
    }
}
