using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Services {

    /// <summary>
    /// Interface for the DatabaseService
    /// </summary>
    public interface IDatabaseService {
        /// <summary>
        /// A single connection is exposed here, for callers to run their own queries.
        /// </summary>
        ISQLiteConnection Connection { get; }
    }
}
