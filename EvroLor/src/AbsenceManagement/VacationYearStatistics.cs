using System;

namespace EvroLor.AbsenceManagement
{
    /// <summary>
    /// Das Urlaubskonto eines Benutzers für ein Jahr, in Tagen.
    /// </summary>
    [Serializable]
    public class VacationYearStatistics
    {
        // Resturlaub aus dem Vorjahr und was davon vor dem Verfall ausbezahlt wurde
        public double CarriedLeave { get; set; }
        public double LeavePaidBeforeExpiry { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public double AnnualLeave { get; set; }
        public double SpecialLeave { get; set; }
        public double LeaveModifiersTotal { get; set; }
        // Resturlaub + Jahresurlaub + Sonderurlaub + Korrekturen
        public double LeaveEntitlement { get; set; }
        public double LeaveSubtractionsApproved { get; set; }
        public double LeaveSubtractionsRequested { get; set; }
        // Resturlaub, der bis zum Verfallsdatum weder genommen noch ausbezahlt wurde
        public double ExpiredLeave { get; set; }
        public double LeavePaidAfterExpiry { get; set; }
        // Anspruch - genehmigt - beantragt - verfallen - ausbezahlt
        public double LeaveRemaining { get; set; }
    }
}
