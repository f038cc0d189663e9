/*
 * An SQLite row that links one study group id to one contact id. RelationId is the
 * auto-incremented key, and StudyGroupId is indexed for per-group lookups and deletes.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Models
{
    [Table("studygroupscontacts")]
	public sealed class StudyGroupContactRelation
	{
        [AutoIncrement, PrimaryKey]
        public int RelationId { get; private set; }

		[Indexed]
		public string StudyGroupId { get; set; }

        public string ContactId { get; set; }
	}
}
