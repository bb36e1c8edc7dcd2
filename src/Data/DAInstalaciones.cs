/*
 * Data access for installations and their details, built on named commands from CommandsHelper.
 * Readers map rows through entity constructors or Extract. Header reads can load the details
 * afterwards on the same connection. Saves bind the entity's fields and take the resulting id from
 * the P_Id parameter. They then reload the row into the same object, so the caller sees stored
 * values. Every method takes an optional connection, and writes also take a transaction, handed to
 * the wrappers. This lets BMInstalaciones chain calls on one connection or transaction.
 */
using System;
using System.Data.Common;
using Telnotra.Data;
using Telnotra.Data.Commands;
using Telnotra.Data.Parameters;
using Telnotra.Data.Wrappers;
using Telnotra.Exceptions;

namespace Evlatia.DataLibrary.Data
{
	using Configuration;
	using Entities;

    public class DAInstalaciones
	{
		#region Metodos para Instalaciones

		public static Instalacion Obtener( uint id, DbConnection conexion = null, bool incluirDetalles = true )
		{
			var cmd = CommandsHelper.GetCommand( "Instalaciones.ObtenerPorId" );

			cmd[ "P_Id" ] = id;

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{
				Instalacion resultado = null;
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					// Only the first row is read; no row leaves the result null.
					if( reader.Read() )
						resultado = new Instalacion( reader );
				}

				// The reader is disposed before this second query runs on the same connection. The
				// details are looked up by the id argument.
				if( resultado != null && incluirDetalles )
				{
					resultado.Detalles = ObtenerDetalles( id, wrapper.Connection );
				}

				return resultado;
			}
		}
		/// <summary>
		/// Refills an existing object instead of creating one. When no row matches it returns false
		/// and leaves registro unchanged.
		/// </summary>
		public static bool Obtener( Instalacion registro, DbConnection conexion = null, bool incluirDetalles = true )
		{
			var id = registro.Id;
			var cmd = CommandsHelper.GetCommand( "Instalaciones.ObtenerPorId" );

			cmd[ "P_Id" ] = id;

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{

				bool resultado = false;
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					if( reader.Read() )
					{
						registro.Extract( reader );
						resultado = true;
					}
				}

				if( resultado && incluirDetalles )
				{
					registro.Detalles = ObtenerDetalles( id, wrapper.Connection );
				}

				return resultado;
			}
		}

		public static Instalaciones Obtener( DateTime fechaInicial, DateTime fechaFinal, uint idProveedor, Status status, uint idUsuario, uint pagina = 0, uint registros = 0, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "Instalaciones.Obtener" );

			cmd[ "P_FechaInicial" ] = fechaInicial;
			cmd[ "P_FechaFinal" ] = fechaFinal;
			cmd[ "P_IdProveedor" ] = idProveedor;
			// The status is sent as a mixed string, while GuardarDetalle uses
			// StatusHelper.ToString for its status.
			cmd[ "P_CveStatus" ] = StatusHelper.ToMixedString( status );
			cmd[ "P_Usuario" ] = idUsuario;
			cmd[ "P_Pagina" ] = pagina;
			cmd[ "P_Registros" ] = registros;

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					return new Instalaciones( reader );
				}
			}
		}

		public static Instalaciones ObtenerPorFactura( uint idProveedor, string factura, DbConnection conexion = null, bool incluirDetalles = true )
		{
			var cmd = CommandsHelper.GetCommand( "Instalaciones.ObtenerPorFactura" );

			cmd[ "P_IdProveedor" ] = idProveedor;
			cmd[ "P_Factura" ] = factura;

			var instalaciones = new Instalaciones();

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					instalaciones.Extract( reader );
				}

				// An empty result skips the detail loading. Otherwise one detail query runs per
				// installation, in sequence, on the shared connection.
				if( instalaciones.Count > 0 && incluirDetalles )
				{
					var cnn = wrapper.Connection;
					foreach( Instalacion instalacion in instalaciones )
					{
						instalacion.Detalles = ObtenerDetalles( instalacion.Id, cnn );
					}
				}

				return instalaciones;
			}
		}

		public static bool Guardar( Instalacion registro, DbConnection conexion = null, DbTransaction transaccion = null, bool incluirDetalles = true )
		{
			var cmd = CommandsHelper.GetCommand( "Instalaciones.Guardar" );

			cmd[ "P_Id" ] = registro.Id;
			cmd[ "P_IdProveedor" ] = registro.IdProveedor;
			cmd[ "P_Fecha" ] = registro.Fecha;
			cmd[ "P_Factura" ] = registro.Factura;
			cmd[ "P_PctImpuesto" ] = registro.PorcentajeImpuesto;
			cmd[ "P_Impuesto" ] = registro.Impuesto;
			cmd[ "P_Importe" ] = registro.Importe;
			cmd[ "P_Usuario" ] = registro.ModificadoPor;

			bool resultado = false;
			using( var wrapper = new TransactionWrapper( Globales.ConnectionString, conexion, transaccion ) )
			{
				// The command's P_Id value replaces registro.Id. A result of 0 returns false with
				// no reload; otherwise the row is read back into registro.
				registro.Id = cmd.GetUInt( wrapper, "P_Id" );
				if( registro.Id != 0 )
					resultado = Obtener( registro, wrapper.Connection, incluirDetalles );

				wrapper.Commit();
			}
			return resultado;
		}

		public static bool Cancelar( uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null )
		{
			var cmd = CommandsHelper.GetCommand( "Instalaciones.Cancelar" );

			cmd[ "P_Id" ] = id;
			cmd[ "P_Usuario" ] = idUsuario;

			// TryCommit returns the command's success as a bool, using the caller's connection and
			// transaction when given.
			return cmd.TryCommit( Globales.ConnectionString, conexion, transaccion );
		}

		#endregion //Metodos para Instalaciones

		#region Metodos para DetalleInstalaciones

		public static DetalleInstalacion ObtenerDetalle( uint id, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.ObtenerPorId" );

			cmd[ "P_Id" ] = id;

			// The "as" cast gives null when GetEntity returns nothing of type DetalleInstalacion.
			return cmd.GetEntity( Globales.ConnectionString, typeof( DetalleInstalacion ), conexion ) as DetalleInstalacion;
		}

		public static bool ObtenerDetalle( DetalleInstalacion registro, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.ObtenerPorId" );

			cmd[ "P_Id" ] = registro.Id;

			// Fills the passed detail in place, mirroring the header overload of Obtener.
			return cmd.Execute( Globales.ConnectionString, registro, conexion );
		}

		public static DetallesInstalacion ObtenerDetalles( uint idInstalacion, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.Obtener" );

			cmd[ "P_IdInstalacion" ] = idInstalacion;

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					return new DetallesInstalacion( reader );
				}
			}
		}

		public static DetallesInstalacion ObtenerDetallesPorVenta( uint idVenta, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.ObtenerPorVenta" );

			cmd[ "P_IdVenta" ] = idVenta;

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					return new DetallesInstalacion( reader );
				}
			}
		}

		public static uint ObtenerArticulosDisponiblesParaInstalar( uint idVenta, uint idArticulo, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.ObtenerNumArticulosInstalables" );

			cmd[ "P_IdVenta" ] = idVenta;
			cmd[ "P_IdArticulo" ] = idArticulo;

			// A null scalar converts to 0, which the caller treats as unavailable. A negative
			// value would throw OverflowException.
			return Convert.ToUInt32( SqlHelper.ExecuteScalar( Globales.ConnectionString, cmd ) );
		}

		public static DesgloseDetalles ObtenerReporteInstalacion( uint idInstalacion, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "Instalaciones.ObtenerDesgloseDetalles" );

			cmd[ "P_IdInstalacion" ] = idInstalacion;

			using( var wrapper = new ConnectionWrapper( Globales.ConnectionString, conexion, null ) )
			{
				using( DbDataReader reader = SqlHelper.ExecuteReader( wrapper, cmd ) )
				{
					return new DesgloseDetalles( reader );
				}
			}
		}

		public static bool GuardarDetalle( DetalleInstalacion registro, DbConnection conexion = null, DbTransaction transaccion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.Guardar" );

			cmd[ "P_Id" ] = registro.Id;
			cmd[ "P_IdInstalacion" ] = registro.IdInstalacion;
			cmd[ "P_IdVenta" ] = registro.IdVenta;
			cmd[ "P_IdArticulo" ] = registro.IdArticulo;
			cmd[ "P_Cantidad" ] = registro.Cantidad;
			cmd[ "P_Unitario" ] = registro.Unitario;
			cmd[ "P_Impuesto" ] = registro.Impuesto;
			cmd[ "P_Importe" ] = registro.Importe;
			cmd[ "P_CveStatus" ] = StatusHelper.ToString( registro.Status );
			cmd[ "P_Usuario" ] = registro.ModificadoPor;

			bool resultado = false;
			using( var wrapper = new TransactionWrapper( Globales.ConnectionString, conexion, transaccion ) )
			{
                // As in Guardar: the P_Id value becomes the detail's id, and a nonzero id triggers
                // a reload into registro that sets the return value.
                registro.Id = cmd.GetUInt( wrapper, "P_Id" );
				if( registro.Id != 0 )
					resultado = ObtenerDetalle( registro, wrapper.Connection );

				wrapper.Commit();
			}
			return resultado;
		}

		public static bool CancelarDetalle( uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null )
		{
			var cmd = CommandsHelper.GetCommand( "InstalacionesDeta.Cancelar" );

			cmd[ "P_Id" ] = id;
			cmd[ "P_Usuario" ] = idUsuario;

			return cmd.TryCommit( Globales.ConnectionString, conexion, transaccion );
		}

		#endregion //Metodos para DetalleInstalaciones
	}
}
