// Stand-in for the outside data framework: the given connection, else its own, closed when disposed.
using System;
using System.Data.Common;
using MySqlConnector;

namespace Telnotra.Data.Wrappers
{
	public class ConnectionWrapper : IDisposable
	{
		private readonly bool propia;

		public DbConnection Connection { get; }

		public ConnectionWrapper( string connectionString ) : this( connectionString, null, null )
		{
		}

		public ConnectionWrapper( string connectionString, DbConnection connection, DbTransaction transaction )
		{
			propia = connection == null;
			if( propia )
			{
				var opciones = new MySqlConnectionStringBuilder( connectionString ) { IgnoreCommandTransaction = true };
				connection = new MySqlConnection( opciones.ConnectionString );
				connection.Open();
			}
			Connection = connection;
		}

		public virtual void Dispose()
		{
			if( propia )
				Connection.Dispose();
		}
	}
}
