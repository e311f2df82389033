/*
 * Describes one appointment unit with a name, a time, an optional base time, a row, and one
 * selection flag per weekday. SetSelected rebuilds all seven flags from a dictionary keyed by day
 * number. In that numbering 0 is Sunday and 1 to 6 are Monday to Saturday, the same as
 * System.DayOfWeek.
 */
using System;
using System.Collections.Generic;

namespace Evrolor.Common.Core
{
    public class TerminEinheitDef
    {
        public bool MontagAusgewaehlt { get; set; }

        public bool DienstagAusgewaehlt { get; set; }

        public bool MittwochAusgewaehlt { get; set; }

        public bool DonnerstagAusgewaehlt { get; set; }

        public bool FreitagAusgewaehlt { get; set; }

        public bool SamstagAusgewaehlt { get; set; }

        public bool SonntagAusgewaehlt { get; set; }

        public DateTime? BaseTime { get; set; }

        public DateTime Time { get; set; }

        public string Name { get; set; }

        public int Row { get; set; }

        public void SetSelected(Dictionary<int, bool> selected)
        {
            // All seven flags are cleared first, so a day missing from the dictionary ends up
            // unselected rather than keeping an old value. A null dictionary throws at
            // selected.Keys, after the flags have already been cleared.
            this.MontagAusgewaehlt = false;
            this.DienstagAusgewaehlt = false;
            this.MittwochAusgewaehlt = false;
            this.DonnerstagAusgewaehlt = false;
            this.FreitagAusgewaehlt = false;
            this.SamstagAusgewaehlt = false;
            this.SonntagAusgewaehlt = false;

            // Keys outside 0 to 6 match no case and are ignored. For example, {1: true, 0: true,
            // 9: true} selects only Monday and Sunday.
            List<int> keys = new List<int>(selected.Keys);

            foreach (int key in keys)
            {
                bool ausgewaehlt = false;

                if (selected.TryGetValue(key, out ausgewaehlt))
                {
                    switch (key)
                    {
                        case 1:
                            this.MontagAusgewaehlt = ausgewaehlt;
                            break;
                        case 2:
                            this.DienstagAusgewaehlt = ausgewaehlt;
                            break;
                        case 3:
                            this.MittwochAusgewaehlt = ausgewaehlt;
                            break;
                        case 4:
                            this.DonnerstagAusgewaehlt = ausgewaehlt;
                            break;
                        case 5:
                            this.FreitagAusgewaehlt = ausgewaehlt;
                            break;
                        case 6:
                            this.SamstagAusgewaehlt = ausgewaehlt;
                            break;
                        case 0:
                            this.SonntagAusgewaehlt = ausgewaehlt;
                            break;
                    }
                }
            }
        }
    }
}
