/*
 * Holds one row of a capacity plan, either an employee or a department, with capacity, remaining
 * capacity and absence total as plain integers. New instances start as an employee row, and
 * nothing keeps the two flags consistent.
 */
using System;

namespace Evrolor.Common.Core
{
public class AbteilungMitarbeiterKapazitaetsplan
{
    public bool IstMitarbeiter { get; set; } = true;
    public bool IstAbteilung { get; set; } = false;
    public int AbteilungId { get; set; } = 0;
    public UInt64 MitarbeiterId { get; set; } = 0;
    public string Name { get; set; } = "";
    public string Personalnummer { get; set; } = "";
    public int Kapazitaet { get; set; }
    public int Restkapazitaet { get; set; }
    public int Abwesenheitssumme { get; set; }
}
}
