/*
 * Pairs a Zeitbuchung with the status of its net-time calculation.
 */
using Evrolor.Zeiterfassung.Data;

namespace Evrolor.Common.Core
{
   public class NettoZeitCalculation
   {
       public Zeitbuchung Zeitbuchung { get; set; }

       public NettoZeitCalculationStatus Status { get; set; }
   }
}
