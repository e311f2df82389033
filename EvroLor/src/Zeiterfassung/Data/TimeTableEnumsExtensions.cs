/*
 * Maps issue codes to issue levels by bands of their integer value, using the same bands for entry
 * issues and day issues.
 */
namespace Evrolor.Zeiterfassung.Data
{
    public static class TimeTableIssuesExtensions
    {
        public static IssueLevel GetIssueLevel(this TimeTableIssue issue)
        {
            var value = (int)issue;

            // Each band excludes its lower bound: above 500 is SystemError, 401–500 SystemWarning,
            // 301–400 BusinessError, 201–300 BusinessWarning, 101–200 Information, 1–100 None, and
            // zero or negative Other. For example, 500 is a SystemWarning and 250 a
            // BusinessWarning.
            if (value > 500)
            {
                return IssueLevel.SystemError;
            }
            else if (value > 400)
            {
                return IssueLevel.SystemWarning;
            }
            else if (value > 300)
            {
                return IssueLevel.BusinessError;
            }
            else if (value > 200)
            {
                return IssueLevel.BusinessWarning;
            }
            else if (value > 100)
            {
                return IssueLevel.Information;
            }
            else if (value > 0)
            {
                return IssueLevel.None;
            }
            else
            {
                return IssueLevel.Other;
            }
        }
    }

    public static class TimeTableDayIssuesExtensions
    {
        /// <summary>
        /// Keeps the same bands as TimeTableIssuesExtensions, so entry and day issues only stay
        /// consistent if any change to the bounds is made in both.
        /// </summary>
        public static IssueLevel GetIssueLevel(this TimeTableDayIssue issue)
        {
            var value = (int)issue;

            if (value > 500)
            {
                return IssueLevel.SystemError;
            }
            else if (value > 400)
            {
                return IssueLevel.SystemWarning;
            }
            else if (value > 300)
            {
                return IssueLevel.BusinessError;
            }
            else if (value > 200)
            {
                return IssueLevel.BusinessWarning;
            }
            else if (value > 100)
            {
                return IssueLevel.Information;
            }
            else if (value > 0)
            {
                return IssueLevel.None;
            }
            else { return IssueLevel.Other; }
        }
    }
}
