/*
 * Thrown by EditableTimeTableEntryValidator; its fixed German Message is what
 * EditTimeTableEntryViewModel shows when saving fails.
 */
using System;

namespace Semesterplaner.Core.Exceptions
{
    public sealed class EditableTimeTableEntryValidationException : Exception
    {
        public override string Message
        {
            get { return "Im gleichen Zeitraum finden bereits zu viele Veranstaltungen statt."; }
        }
    }
}
