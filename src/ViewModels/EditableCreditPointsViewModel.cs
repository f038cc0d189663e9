/*
 * Edits one credit points entry. Each accepted change to field, grade or score input is written to
 * the database at once. Save re-reads the stored row by id, copies this view model's state onto it
 * and stores it through the service, which publishes the change message. Invalid input is dropped,
 * but PropertyChanged is still raised so the view shows the kept value again. The score is kept as
 * the typed text and parsed only when needed.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class EditableCreditPointsViewModel : MvxViewModel
    {
        private String _id;
        private String _field;
        private String _grade;
        private String _creditPointsInput;

        public EditableCreditPointsViewModel(Models.CreditPoints creditPoints)
        {
            ReadFrom(creditPoints);
        }

        public String Id
        {
            get { return _id; }
        }

        public String Field
        {
            get
            {
                return _field;
            }
            set
            {
                // Accepted only when value passes IsNullOrLimited with 6; otherwise _field keeps
                // its old value.
                if (value.IsNullOrLimited(6)) //NOTE fields can be null
                {
                    _field = value;
                    Save();
                }
                RaisePropertyChanged(() => Field);
            }
        }

        public String Grade
        {
            get
            {
                return _grade;           
            }
            set
            {
                if (value.IsNullOrLimited(4)) //NOTE grades can be null
                {
                    _grade = value;
                    Save();
                }
                RaisePropertyChanged(() => Grade);
            }
        }

        // input string (evaluation is deferred)
        public String CreditPointsInput
        {
            get
            {
                return _creditPointsInput;
            }
            set
            { 
                // Only valid input is kept and saved; otherwise the previous text stays.
                if (IsValidCreditPointsInput(value))
                {
                    _creditPointsInput = value;
                    Save();
                }
                RaisePropertyChanged(() => CreditPointsInput);
            }
        }

        // evaluate the input string
        public decimal CreditPoints
        {
            // Parsed on each read, with commas turned into dots first and 0 passed to the parse.
            get { return TechnicalRepresentation(_creditPointsInput).ParseTechnicalRepresentation(0); }
        }


        public ICommand DeleteEntryCommand
        {
            get { return new MvxCommand(DeleteEntry); }
        }


        private static ICreditPointsService CreditPointsService
        {
            get { return Mvx.Resolve<ICreditPointsService>(); }
        }

        private void DeleteEntry()
        {
            CreditPointsService.DeleteEntry(GetEditedCreditPoints());
        }

        private void Save()
        {
            CreditPointsService.StoreEntry(GetEditedCreditPoints());
        }

        private Models.CreditPoints GetEditedCreditPoints()
        {
            // Works on a fresh copy from the database, so the stored Id is kept and Field, Grade
            // and Score are overwritten.
            var entry = CreditPointsService.GetEntry(_id);
            WriteTo(entry);
            return entry;
        }


        private static Boolean IsValidCreditPointsInput(String input)
        {
            if (String.IsNullOrEmpty(input)) return true;
            var points = TechnicalRepresentation(input).ParseTechnicalRepresentation(-1);
            // Accepts at most 4 characters with a value from 0 up to but not including 100. For
            // example, "12,5" becomes "12.5" and passes, while a result below 0 is rejected.
            return input.Length <= 4 && points >= 0 && points < 100;
        }


        private void ReadFrom(Models.CreditPoints creditPoints)
        {
            _id = creditPoints.Id;
            _field = creditPoints.Field;
            _grade = creditPoints.Grade;
            // A zero score shows as empty input. Other scores are formatted with the UI culture,
            // which may use a comma; TechnicalRepresentation turns it back into a dot.
            _creditPointsInput = creditPoints.Score == 0 ? null : creditPoints.Score.ToString(CultureInfo.CurrentUICulture);
        }

        private void WriteTo(Models.CreditPoints creditPoints)
        {
            creditPoints.Field = _field;
            creditPoints.Grade = _grade;
            creditPoints.Score = CreditPoints;
        }

        private static String TechnicalRepresentation(String decimalString)
        {
            // Null stays null; otherwise every comma becomes a dot, e.g. "3,5" becomes "3.5".
            return decimalString == null ? null : decimalString.Replace(",", ".");
        }
    }
}
