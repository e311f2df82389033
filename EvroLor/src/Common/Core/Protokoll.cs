using EvroLor.Utils;
using System;

namespace EvroLor.Common.Core
{
	/// <summary>
	/// One log entry: a text of a category, about the object KontextTyp and KontextId name,
	/// written by user Benutzer at Datum.
	/// </summary>
	public class Protokoll
	{
		public string Text { get; set; }
		public LogKategorie Kategorie { get; set; }
		public LogKontextTyp KontextTyp { get; set; }
		public ulong KontextId { get; set; }
		public ulong Benutzer { get; set; }
		public DateTime Datum { get; set; }

		public Protokoll()
		{ }

		public Protokoll(string text, LogKategorie kategorie, LogKontextTyp kontextTyp, ulong kontextId, ulong benutzer, DateTime datum)
		{
			this.Text = text;
			this.Kategorie = kategorie;
			this.KontextTyp = kontextTyp;
			this.KontextId = kontextId;
			this.Benutzer = benutzer;
			this.Datum = datum;
		}
	}

	public enum LogKontextTyp
	{
	}
}
