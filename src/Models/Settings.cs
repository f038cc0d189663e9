/*
 * Holds the settings row. Id always returns 1, so InsertOrReplace overwrites that one row instead
 * of adding more.
 */
namespace Semesterplaner.Core.Models
{
    [Cirrious.MvvmCross.Community.Plugins.Sqlite.TableAttribute("settings")]
    public sealed class Settings
    {
        [Cirrious.MvvmCross.Community.Plugins.Sqlite.PrimaryKeyAttribute]
        public int Id
        {
            get { return 1; }
        }

        public int CreditPointsGoal { get; set; }
    }
}
