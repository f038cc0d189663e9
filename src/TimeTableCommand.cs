/*
 * Enumerates three timetable commands: Show, Edit and New.
 */
namespace Semesterplaner.Core
{
    public enum TimeTableCommand
    {
        Show,
        Edit,
        New
    }
}
