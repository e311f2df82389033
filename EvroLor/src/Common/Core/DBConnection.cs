/*
 * Pairs a display name with a database connection string, with no logic.
 */
namespace EvroLor.Common.Core
{
	public class DBConnection
	{
		public string Name { get; set; }
		public string ConnectionString { get; set; }
	}
}
