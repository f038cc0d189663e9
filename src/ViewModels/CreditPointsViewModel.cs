/*
 * Drives the credit points screen: the list of editable entries, the goal, the summed score and
 * the percentage reached. The entry list is loaded lazily and cached. Commands change data only
 * through the service, and the view model updates itself when the service publishes
 * CreditPointsChangedMessage. Refresh then rebuilds the list when the number of rows changed, and
 * it always re-announces the sum and percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class CreditPointsViewModel : ClosableViewModel
    {
        /// <summary>
        /// Upper bound on stored entries; AddEntry shows a limit alert instead of adding at this
        /// count.
        /// </summary>
        private const int MAX_ENTRIES = 70;

        private readonly ICreditPointsService _creditPointsService;

        private IList<EditableCreditPointsViewModel> _entries;


        public CreditPointsViewModel(ICreditPointsService creditPointsService)
        {
            _creditPointsService = creditPointsService;
            RegisterMessages();
        }


        public IList<EditableCreditPointsViewModel> CreditPointsEntries
        {
            get { return _entries ?? LoadEntries(); }
        }

        public int CreditPointsGoal
        {
            get { return _creditPointsService.GetGoal(); }
            set
            {
                // Values of 1000 or more are ignored, but change notifications still fire, so the
                // view reads back the stored goal.
                if (value < 1000) _creditPointsService.SetGoal(value);

                RaisePropertyChanged(() => CreditPointsGoal);
                RaisePropertyChanged(() => CreditPointsPercentage);
            }
        }

        public int CreditPointsSum
        {
            // Truncates the decimal total, e.g. 12.5 becomes 12.
            get { return (int)_creditPointsService.GetOverallScore(); }
        }

        public int CreditPointsPercentage
        {
            get
            {
                if (CreditPointsGoal <= 0) return 0;
                // Integer math, capped at 100. With a sum of 45 and a goal of 180, 4500 / 180
                // gives 25. A goal of 0 or less gives 0.
                return CreditPointsSum >= CreditPointsGoal ? 100 : (CreditPointsSum * 100) / CreditPointsGoal;
            }
        }

        public ICommand NewEntryCommand
        {
            get { return new MvxCommand(AddEntry); }
        }

        public ICommand DeleteAllCommand
        {
            get { return new MvxCommand(ShowDeleteCreditPointsQuestion); }
        }


        private void AddEntry()
        {
            // Storing the blank entry publishes the change message, which triggers Refresh and
            // thereby the reload of the list.
            if (CreditPointsEntries.Count < MAX_ENTRIES)
                _creditPointsService.StoreEntry(_creditPointsService.CreateEntry());
            else
                UserInteractionUtils.LimitReachedAlert();
        }

        private IList<EditableCreditPointsViewModel> LoadEntries()
        {
            return LoadEntries(_creditPointsService.GetEntries());
        }

        private IList<EditableCreditPointsViewModel> LoadEntries(IEnumerable<Models.CreditPoints> source)
        {
            _entries = source.Select(entry => new EditableCreditPointsViewModel(entry)).OrderBy(entry => entry.Field).ToList();
            return _entries;
        }

        private void ShowDeleteCreditPointsQuestion()
        {
            if (CreditPointsEntries.Count > 0) // 'CreditPointsEntries' is checked here to avoid an unnecessary reload!
            {
                UserInteractionUtils.YesNoChoice("Alle Credit Points löschen", "Wirklich alle Einträge löschen?",
                        DeleteCreditPoints);
            }
        }

        private void DeleteCreditPoints()
        {
            _creditPointsService.DeleteAllEntries();
        }


        private void RegisterMessages()
        {
            RegisterMessage<CreditPointsChangedMessage>(msg =>
            {
                Refresh();
            });
        }

        private void Refresh()
        {
            var entries = _creditPointsService.GetEntries().ToList();
            // Only a change in count rebuilds the list. Edits inside an entry stay in its own
            // EditableCreditPointsViewModel and need no rebuild.
            if (CreditPointsEntries.Count != entries.Count)
            {
                LoadEntries(entries);
                RaisePropertyChanged(() => CreditPointsEntries);
            }

            RaisePropertyChanged(() => CreditPointsSum);
            RaisePropertyChanged(() => CreditPointsPercentage);
        }
    }
}
