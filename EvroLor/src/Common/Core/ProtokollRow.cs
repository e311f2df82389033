/*
 * Extends Protokoll with four string members for display text, and can be built empty, from the
 * six values passed on to the base constructor, or from an existing Protokoll.
 */
using EvroLor.Utils;
using System;

namespace EvroLor.Common.Core
{
	public class ProtokollRow : Protokoll
	{
		public string KategorieString { get; set; }
		public string KontextTypString { get; set; }
		public string BenutzerString { get; set; }

		public string DatumString { get; set; }

		public ProtokollRow()
		{ }

		public ProtokollRow(string text, LogKategorie kategorie, LogKontextTyp kontextTyp, ulong kontextId, ulong benutzer, DateTime datum) : base(text, kategorie, kontextTyp, kontextId, benutzer, datum)
		{}

		/// <summary>
		/// Copies the six Protokoll members from p one by one, so p must not be null, and the four
		/// string members stay null until they are set.
		/// </summary>
		public ProtokollRow(Protokoll p)
		{
			this.Benutzer = p.Benutzer;
			this.Datum = p.Datum;
			this.Kategorie = p.Kategorie;
			this.KontextId = p.KontextId;
			this.KontextTyp = p.KontextTyp;
			this.Text = p.Text;
		}
	}
}
