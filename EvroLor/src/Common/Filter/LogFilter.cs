/*
 * Holds the criteria for filtering log entries: optional start and end times, a search text that
 * starts empty, and a category that starts as Alle.
 */
using System;
using EvroLor.Utils;
namespace Evrolor.Common.Filter
{
    public class LogFilter {
        public DateTime? Von { get; set; }
        public DateTime? Bis { get; set; }
        public string Text { get; set; } = string.Empty;
        public LogKategorie Kategorie { get; set; } = LogKategorie.Alle;
    }
}
