/*
 * Holds one credit points row in the creditpoints table: field text, grade text and a decimal
 * score, keyed by a string id.
 */
using System;

namespace Semesterplaner.Core.Models
{
    [Cirrious.MvvmCross.Community.Plugins.Sqlite.TableAttribute("creditpoints")]
    public sealed class CreditPoints
    {
        private String _id;

        [Cirrious.MvvmCross.Community.Plugins.Sqlite.PrimaryKeyAttribute]
        public String Id
        {
            get
            {
                // An empty id gets a hyphenated GUID on first read and keeps it, so later reads
                // and the service's delete-then-insert refer to the same key.
                if (String.IsNullOrEmpty(_id)) _id = Guid.NewGuid().ToString("D");
                return _id;
            }
            private set { _id = value; }
        }
        public String Field { get; set; }
        public String Grade { get; set; }
        public decimal Score { get; set; }
    }
}
