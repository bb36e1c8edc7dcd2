/*
 * Seeds one sale with two lines and gives employee 1 the modify and cancel permissions, using raw
 * MySQL commands. It then drives the installation workflow through BMInstalaciones: it prints how
 * many units of each sold article are left to install, saves one installation line per detail,
 * lists today's active installations and prints the new installation's report rows. The session
 * employee is set before any BMInstalaciones call, because Privilegios reads it through
 * BMPersonal.
 */
using System;
using System.Data;
using MySqlConnector;
using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;

namespace Evlatia.DataLibrary.Ejemplo
{
	public class Programa
	{
		public static void Main()
		{
			// This must come first, since every data call below reads Globales.ConnectionString.
			Globales.ConnectionString = Environment.GetEnvironmentVariable( "EVLATIA_CONNECTION" ) ?? "Server=localhost;Database=evlatia;User ID=evlatia;Password=evlatia";

			// Lo que harían las otras partes del programa.
			uint venta;
			using( var conexion = new MySqlConnection( Globales.ConnectionString ) )
			{
				conexion.Open();
				// COALESCE turns an empty table's NULL maximum into 0, so the first sale gets id
				// 1; a maximum of 41 gives 42.
				venta = Convert.ToUInt32( new MySqlCommand( "SELECT COALESCE( MAX( IdVenta ), 0 ) + 1 FROM VentasDeta", conexion ).ExecuteScalar() );
				// INSERT IGNORE skips privilege rows that would collide with an existing key, so a
				// rerun does not fail there.
				var cmd = new MySqlCommand( "INSERT INTO VentasDeta VALUES( @v, 1, 'Antena', 2 ), ( @v, 2, 'Cable', 10 ); INSERT IGNORE INTO Privilegios VALUES( 1, @m ), ( 1, @c )", conexion );
				cmd.Parameters.AddWithValue( "@v", venta );
				cmd.Parameters.AddWithValue( "@m", Privilegios.PERMISO_INSTALACIONES_MODIFICAR );
				cmd.Parameters.AddWithValue( "@c", Privilegios.PERMISO_INSTALACIONES_CANCELAR );
				cmd.ExecuteNonQuery();
			}

			BMPersonal.IdEmpleadoEnSesion = 1;
			var detalles = new DetallesInstalacion();
			detalles.Add( new DetalleInstalacion { IdVenta = venta, IdArticulo = 1, Cantidad = 2, Unitario = 150, Importe = 300 } );
			detalles.Add( new DetalleInstalacion { IdVenta = venta, IdArticulo = 2, Cantidad = 10, Unitario = 5, Importe = 50 } );
			foreach( var disponible in BMInstalaciones.ValidarInstalacionesDisponiblesPorArticulo( detalles ) )
				Console.WriteLine( "{0}: {1} por instalar", disponible.Descripcion, disponible.Disponibles );

			// Importe 350 is the sum of the two line amounts, 300 + 50.
			var instalacion = new Instalacion { IdProveedor = 1, Fecha = DateTime.Today, Factura = "F-" + venta, Importe = 350 };
			foreach( var detalle in detalles )
				BMInstalaciones.GuardarDetalleInstalacion( instalacion, detalle );

			// Provider 0 is expected to mean any provider, as the tests assume.
			foreach( var registro in BMInstalaciones.ObtenerInstalaciones( DateTime.Today, DateTime.Today, 0, Status.Activo ) )
				Console.WriteLine( "Instalación {0}: factura {1}, importe {2}", registro.Id, registro.Factura, registro.Importe );
			foreach( DataRow fila in BMInstalaciones.ObtenerReporteInstalacion( instalacion.Id ).Rows )
				Console.WriteLine( string.Join( " | ", fila.ItemArray ) );
		}
	}
}
