using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Services
{
    /// <summary>
    /// Holds the app's one connection to its database file, which lies in the folder the app runs in.
    /// </summary>
    public sealed class DatabaseService : IDatabaseService
    {
        private const string DATABASE_FILE = "semesterplaner.db";

        private readonly ISQLiteConnection _connection;

        public DatabaseService(ISQLiteConnectionFactory connectionFactory)
        {
            _connection = connectionFactory.Create(DATABASE_FILE);
            // Every table exists from the start, since some services delete or query before they first read.
            _connection.CreateTable<TimeTableEntry>();
            _connection.CreateTable<ToDo>();
            _connection.CreateTable<StudyGroup>();
            _connection.CreateTable<StudyGroupContactRelation>();
            _connection.CreateTable<CreditPoints>();
            _connection.CreateTable<Settings>();
            _connection.CreateTable<ScheduledNotification>();
        }

        public ISQLiteConnection Connection
        {
            get { return _connection; }
        }
    }
}
