/*
 * Study group row in the "studygroups" table, keyed by a text Id that the model generates itself.
 */
using System;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Models
{
    [Table("studygroups")]
    public sealed class StudyGroup
    {
        private string _title;
        private string _description;
        private string _id;

        [PrimaryKey]
        public string Id
        {
            // The first read of an unset or empty Id assigns a new GUID string in hyphenated "D"
            // form. Later reads return that same value, so the key stays stable once it has been
            // used.
            get
            {
                if (string.IsNullOrEmpty(_id))
                {
                    _id = Guid.NewGuid().ToString("D");
                }
                return _id;
            }
            private set { _id = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
