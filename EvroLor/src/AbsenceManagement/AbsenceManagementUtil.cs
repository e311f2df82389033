using System;

namespace EvroLor.AbsenceManagement
{
    public static class AbsenceManagementUtil
    {
        /// <summary>
        /// Der letzte Augenblick des Jahres: 31.12. 23:59:59.
        /// </summary>
        public static DateTime EndOfYear(int year)
        {
            return new DateTime(year, 12, 31, 23, 59, 59);
        }
    }
}
