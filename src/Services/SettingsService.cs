/*
 * Loads the settings row once, caches it in _settings and writes the whole object back whenever
 * the credit points goal changes.
 */
using System.Linq;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Services
{
    public sealed class SettingsService : ISettingsService
    {
        private readonly IDatabaseService _databaseService;

        private Models.Settings _settings;


        public SettingsService(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }


        private Models.Settings Settings
        {
            // LoadSettings assigns _settings, so only the first access touches the database.
            get { return _settings ?? LoadSettings(); }
        }

        public int GetCreditPointsGoal()
        {
            return Settings.CreditPointsGoal;
        }

        public void SetCreditPointsGoal(int creditPointsGoal)
        {
            Settings.CreditPointsGoal = creditPointsGoal;
            SaveSettings();
        }


        private Models.Settings LoadSettings()
        {
            _databaseService.Connection.CreateTable<Models.Settings>();
            _settings = _databaseService.Connection.Table<Models.Settings>().FirstOrDefault();
            // Without a stored row, a fresh Settings object is used, so the goal reads as 0 until
            // it is first set.
            if (_settings == null) _settings = new Models.Settings();
            return _settings;
        }

        private void SaveSettings()
        {
            _databaseService.Connection.InsertOrReplace(Settings);
        }
    }
}
