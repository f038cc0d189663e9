/*
 * Drives the screen for editing one timetable entry. Init wraps the given entry in an
 * EditableTimeTableEntryViewModel, the working copy every command acts on. It attaches
 * auto-completion only for entries the service does not yet hold. Color picks come back from
 * ChooseColorViewModel as ColorChangedMessage. Saving runs auto-correction, validation and storage
 * in that order and closes only on success; deleting removes the entry and closes.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class EditTimeTableEntryViewModel : ClosableViewModel
    {
        #region private fields

        private readonly ITimeTableService _timeTableService;
        private readonly IColorService _colorService;

        private EditableTimeTableEntryViewModel _entry;

        #endregion

        public EditTimeTableEntryViewModel(ITimeTableService timeTableService, IColorService colorService)
        {
            _timeTableService = timeTableService;
            _colorService = colorService;

            // The handler reads _entry when a message arrives, so Init must have run by then.
            RegisterMessages();
        }

        #region public properties

        //observable properties

        public EditableTimeTableEntryViewModel EditingEntry
        {
            get { return _entry;  }
        }

        /// <summary>
        /// Recomputed from all stored entries on each read. Distinct is case-sensitive, so "MA" and
        /// "ma" are both offered.
        /// </summary>
        public string[] AcronymSuggestions
        {
            get
            {
                var acronyms = _timeTableService.GetEntries()
                                                .Where(entry => !string.IsNullOrEmpty(entry.Acronym))
                                                .Select(entry => entry.Acronym)
                                                .Distinct();
                return acronyms.ToArray();
            }
        }

        //commands

        public ICommand SelectDayOfWeekCommand
        {
            get
            {
                return new MvxCommand<string>(selectedDay => { _entry.DayOfWeek = DayOfWeekUtils.StringToDayOfWeek(selectedDay); });
            }
        }

        public ICommand ChooseColorCommand
        {
            get
            {
                // The anonymous object's colorId property is matched by name to the colorId
                // parameter of ChooseColorViewModel.Init.
                return new MvxCommand(() => ShowViewModel<ChooseColorViewModel>(new { colorId = _entry.SelectedColor.Id }));
            }
        }

        public ICommand CancelAndCloseCommand
        {
            get { return CloseCommand; }
        }

        public ICommand SaveAndCloseCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
                                              // When Save fails it has already shown an alert, and
                                              // the view stays open with the edits.
                                              if (Save()) { Close(); } 
                                          });
            }
        }

        public ICommand DeleteAndCloseCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
                                              // GetEditedTimeTableEntry returns the stored entry
                                              // with the current edits written into it, or a newly
                                              // created one when the Id is unknown.
                                              _timeTableService.DeleteEntry(_entry.GetEditedTimeTableEntry());
                                              Close();
                                          });
            }
        }

        #endregion

        #region public methods

        public void Init(TimeTableEntry entry)
        {
            _entry = new EditableTimeTableEntryViewModel(entry);

            // Persisted entries are edited without auto-completion, so another entry with the same
            // acronym cannot overwrite their fields.
            if (!_timeTableService.IsPersistent(entry))
            {
                EditTimeTableEntryAutoCompleter.Connect(_entry);
            }
        }

        #endregion

        #region private methods

        private void RegisterMessages()
        {
            this.RegisterMessage<ColorChangedMessage>(msg => { _entry.SelectedColor = _colorService.GetColor(msg.ColorId); });
        }

        /// <summary>
        /// Any exception from the three steps, including the validator's, is caught and its Message
        /// shown under "Speichern nicht möglich". Nothing is stored unless correction and
        /// validation both succeed.
        /// </summary>
        private bool Save()
        {
            try
            {
                EditableTimeTableEntryAutoCorrection.AutoCorrect(_entry);
                EditableTimeTableEntryValidator.Validate(_entry);
                _timeTableService.StoreEntry(_entry.GetEditedTimeTableEntry());
                return true;
            }
            catch (Exception ex)
            {
                UserInteractionUtils.Alert("Speichern nicht möglich", ex.Message);
            }
            return false;
        }

        #endregion
    }
}
