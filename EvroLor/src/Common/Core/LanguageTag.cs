/*
 * Pairs a language LCID with a path string, with no logic.
 */
namespace EvroLor.Common.Core
{
	public class LanguageTag
	{
		public int LCID { get; set; }
		public string sPath { get; set; }
	}
}
