// Stand-in for the outside data framework: runs a command for its rows or its first value.
using System.Data.Common;
using Telnotra.Data.Commands;
using Telnotra.Data.Wrappers;

namespace Telnotra.Data
{
	public class SqlHelper
	{
		public static DbDataReader ExecuteReader( ConnectionWrapper wrapper, Command command )
		{
			return command.Create( wrapper.Connection ).ExecuteReader();
		}

		public static object ExecuteScalar( string connectionString, Command command )
		{
			using( var wrapper = new ConnectionWrapper( connectionString ) )
			{
				return command.Create( wrapper.Connection ).ExecuteScalar();
			}
		}
	}
}
