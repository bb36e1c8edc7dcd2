// Stand-in for the outside data framework: a stored procedure, named with '.' turned into '_'.
using System;
using System.Data;
using System.Data.Common;
using Telnotra.Data.Parameters;
using Telnotra.Data.Wrappers;

namespace Telnotra.Data.Commands
{
	public class Command
	{
		private readonly string nombre;
		private readonly ParameterCollection parametros = new ParameterCollection();

		public Command( string name )
		{
			nombre = name.Replace( '.', '_' );
		}

		public object this[ string name ]
		{
			set { parametros[ name ] = value; }
		}

		internal DbCommand Create( DbConnection connection )
		{
			var cmd = connection.CreateCommand();
			cmd.CommandText = nombre;
			cmd.CommandType = CommandType.StoredProcedure;
			foreach( var parametro in parametros )
			{
				var p = cmd.CreateParameter();
				p.ParameterName = parametro.Key;
				p.Value = parametro.Value;
				cmd.Parameters.Add( p );
			}
			return cmd;
		}

		public uint GetUInt( ConnectionWrapper wrapper, string name )
		{
			var cmd = Create( wrapper.Connection );
			var parametro = cmd.Parameters[ name ];
			parametro.Direction = ParameterDirection.InputOutput;
			cmd.ExecuteNonQuery();
			return Convert.ToUInt32( parametro.Value );
		}

		public bool TryCommit( string connectionString, DbConnection connection, DbTransaction transaction )
		{
			using( var wrapper = new TransactionWrapper( connectionString, connection, transaction ) )
			{
				var cambios = Create( wrapper.Connection ).ExecuteNonQuery();
				wrapper.Commit();
				return cambios > 0;
			}
		}

		public object GetEntity( string connectionString, Type type, DbConnection connection )
		{
			var entidad = (IEntity)Activator.CreateInstance( type );
			return Execute( connectionString, entidad, connection ) ? entidad : null;
		}

		public bool Execute( string connectionString, IEntity entity, DbConnection connection )
		{
			using( var wrapper = new ConnectionWrapper( connectionString, connection, null ) )
			using( var reader = SqlHelper.ExecuteReader( wrapper, this ) )
			{
				if( !reader.Read() )
					return false;
				entity.Extract( reader );
				return true;
			}
		}
	}
}
