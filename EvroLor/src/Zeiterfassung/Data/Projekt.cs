/*
 * Plain record with an Int32 Id, a Bezeichnung and an Aktiv flag.
 */
using System;

namespace Evrolor.Zeiterfassung.Data
{
	public class Projekt
	{

		public Int32 Id { get; set; }
		public String Bezeichnung { get; set; }
		public Boolean Aktiv { get; set; }
	}
}
