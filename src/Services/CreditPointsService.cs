/*
 * Keeps credit points entries in the SQLite connection and passes the goal through to the settings
 * service. Every write, whether storing, deleting one entry or deleting all, publishes the shared
 * CreditPointsChangedMessage afterwards. Subscribers such as the list view model can therefore
 * reload. Reads go straight to the table on each call, with no cache here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Messages;

namespace Semesterplaner.Core.Services
{
    public sealed class CreditPointsService : ICreditPointsService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IDatabaseService _databaseService;
        private readonly ISettingsService _settingsService;


        public CreditPointsService(IMvxMessenger messenger, IDatabaseService databaseService, ISettingsService settingsService)
        {
            _messenger = messenger;
            _databaseService = databaseService;
            _settingsService = settingsService;
        }


        public int GetGoal()
        {
            return _settingsService.GetCreditPointsGoal();
        }

        public void SetGoal(int creditPointsGoal)
        {
            _settingsService.SetCreditPointsGoal(creditPointsGoal);
        }



        public Models.CreditPoints CreateEntry()
        {
            return new Models.CreditPoints();
        }

        public Models.CreditPoints GetEntry(String id)
        {
            // Filters the full table in memory. An id that matches no row returns null.
            return GetEntries().Where(entry => id.Equals(entry.Id)).SingleOrDefault();
        }

        public IEnumerable<Models.CreditPoints> GetEntries()
        {
            // Creating the table first means reads work on a fresh database before anything was
            // stored.
            _databaseService.Connection.CreateTable<Models.CreditPoints>();
            return _databaseService.Connection.Table<Models.CreditPoints>();
        }

        public decimal GetOverallScore()
        {
            return GetEntries().Sum(entry => entry.Score);
        }

        public void StoreEntry(Models.CreditPoints entry)
        {
            // Deleting by id and then inserting acts as an upsert. For a new entry the delete
            // finds nothing, and for an existing one the old row is replaced.
            _databaseService.Connection.Delete<Models.CreditPoints>(entry.Id); // Replace not supported
            _databaseService.Connection.Insert(entry);
            _messenger.Publish(CreditPointsChangedMessage.Message);
        }

        public void DeleteEntry(Models.CreditPoints entry)
        {
            _databaseService.Connection.Delete<Models.CreditPoints>(entry.Id);
            _messenger.Publish(CreditPointsChangedMessage.Message);
        }

        public void DeleteAllEntries()
        {
            _databaseService.Connection.DeleteAll<Models.CreditPoints>();
            _messenger.Publish(CreditPointsChangedMessage.Message);
        }
    }
}
