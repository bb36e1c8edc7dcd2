/*
 * Integration tests of BMInstalaciones against a live MySQL database, with one employee holding
 * both installation permissions kept in session. Sale, provider, invoice and employee ids all come
 * from one increasing counter, so the filters in one test do not match rows from other tests.
 */
using System;
using System.Data;
using MySqlConnector;
using Telnotra.Exceptions;
using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;
using Xunit;

namespace Evlatia.DataLibrary.Tests
{
	// Una sola clase: la sesión es un valor estático.
	public class BMInstalacionesTests
	{
		private const uint Articulo = 7;
		/// <summary>
		/// The counter starts at Unix seconds mod 10,000,000 times 100, so 1,700,000,123 s gives
		/// 12,300 and a first id of 12,301; the largest start, 999,999,900, fits in a uint. It must
		/// stay above empleado, because static initializers run in text order and Nuevo reads it.
		/// </summary>
		private static uint ultimo = (uint)( DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 10000000 ) * 100;
		private static readonly uint empleado = Nuevo();

		static BMInstalacionesTests()
		{
			Globales.ConnectionString = Environment.GetEnvironmentVariable( "EVLATIA_CONNECTION" ) ?? "Server=localhost;Database=evlatia;User ID=evlatia;Password=evlatia";
			// This runs after the field initializers, so empleado already holds its id.
			Sql( "INSERT INTO Privilegios VALUES( @p0, @p1 ), ( @p0, @p2 )", empleado, Privilegios.PERMISO_INSTALACIONES_MODIFICAR, Privilegios.PERMISO_INSTALACIONES_CANCELAR );
		}

		public BMInstalacionesTests()
		{
			// xUnit makes a new instance for each test, so this undoes the employee switch in
			// SinPrivilegios_NoSeModificaNiSeCancela.
			BMPersonal.IdEmpleadoEnSesion = empleado;
		}

		private static void Sql( string sql, params object[] valores )
		{
			using( var conexion = new MySqlConnection( Globales.ConnectionString ) )
			{
				conexion.Open();
				var cmd = new MySqlCommand( sql, conexion );
				for( var i = 0; i < valores.Length; i++ )
					cmd.Parameters.AddWithValue( "@p" + i, valores[ i ] );
				cmd.ExecuteNonQuery();
			}
		}

		private static uint Nuevo()
		{
			return ++ultimo;
		}

		private static uint Venta( uint vendidos )
		{
			var venta = Nuevo();
			// The description embeds the sale id, which the tests compare against later.
			Sql( "INSERT INTO VentasDeta VALUES( @p0, @p1, @p2, @p3 )", venta, Articulo, "Antena " + venta, vendidos );
			return venta;
		}

		private static DetalleInstalacion Linea( uint venta, uint cantidad )
		{
			// Each unit costs 10, so 2 units give the Importe of 20 that the report test expects.
			return new DetalleInstalacion { IdVenta = venta, IdArticulo = Articulo, Cantidad = cantidad, Unitario = 10, Importe = 10 * cantidad };
		}

		private static Instalacion Nueva()
		{
			// A fresh provider and invoice keep provider and invoice lookups down to this
			// installation.
			return new Instalacion { IdProveedor = Nuevo(), Fecha = DateTime.Today, Factura = "F" + Nuevo() };
		}

		private static Instalacion Instalar( uint cantidad = 2, uint vendidos = 5 )
		{
			var instalacion = Nueva();
			// Callers rely on this save to fill instalacion.Id and instalacion.Detalles.
			Assert.True( BMInstalaciones.GuardarDetalleInstalacion( instalacion, Linea( Venta( vendidos ), cantidad ) ) );
			return instalacion;
		}

		private static uint Disponibles( DetalleInstalacion linea )
		{
			var detalles = new DetallesInstalacion();
			detalles.Add( linea );
			return BMInstalaciones.ValidarInstalacionesDisponiblesPorArticulo( detalles )[ 0 ].Disponibles;
		}

		[Fact]
		public void GuardarDetalleInstalacion_GuardaInstalacionYLinea()
		{
			var instalacion = Instalar();
			// The saved line is expected to carry a database id, the installation's id and the
			// session employee.
			var linea = Assert.Single( instalacion.Detalles );
			Assert.NotEqual( 0u, linea.Id );
			Assert.Equal( instalacion.Id, linea.IdInstalacion );
			Assert.Equal( empleado, linea.ModificadoPor );
		}

		[Fact]
		public void ObtenerInstalacion_ConSusLineas()
		{
			var instalacion = Instalar( 3 );
			var leida = BMInstalaciones.ObtenerInstalacion( instalacion.Id );
			Assert.Equal( instalacion.Factura, leida.Factura );
			Assert.Equal( 3u, Assert.Single( leida.Detalles ).Cantidad );
		}

		[Fact]
		public void ObtenerInstalaciones_RespetaFechasProveedorStatusYPaginas()
		{
			var ids = new uint[ 3 ];
			var dia = DateTime.Today;
			var proveedor = Nuevo();
			// Three installations of one provider, dated today, tomorrow and the day after; the
			// third is then cancelled.
			for( var i = 0; i < 3; i++ )
			{
				var instalacion = new Instalacion { IdProveedor = proveedor, Fecha = dia.AddDays( i ), Factura = "L" };
				BMInstalaciones.GuardarInstalacion( instalacion );
				ids[ i ] = instalacion.Id;
			}
			BMInstalaciones.CancelarInstalacion( ids[ 2 ] );
			var todos = Status.Activo | Status.Cancelado;

			// Activo over the three days is expected to give the first two, in date order.
			Assert.Equal( new[] { ids[ 0 ], ids[ 1 ] }, BMInstalaciones.ObtenerInstalaciones( dia, dia.AddDays( 2 ), proveedor, Status.Activo ).ConvertAll( i => i.Id ) );
			Assert.Equal( ids[ 2 ], Assert.Single( BMInstalaciones.ObtenerInstalaciones( dia, dia.AddDays( 2 ), proveedor, Status.Cancelado ) ).Id );
			Assert.Equal( ids[ 1 ], Assert.Single( BMInstalaciones.ObtenerInstalaciones( dia.AddDays( 1 ), dia.AddDays( 1 ), proveedor, todos ) ).Id );
			// Over all three rows, the extra arguments 1, 1 are expected to give only the second.
			Assert.Equal( ids[ 1 ], Assert.Single( BMInstalaciones.ObtenerInstalaciones( dia, dia.AddDays( 2 ), proveedor, todos, 1, 1 ) ).Id );
			// Provider 0 is expected not to filter by provider.
			Assert.Contains( BMInstalaciones.ObtenerInstalaciones( dia, dia, 0, Status.Activo ), i => i.Id == ids[ 0 ] );
		}

		[Fact]
		public void ObtenerInstalacionesPorFactura_ConSusLineas()
		{
			var instalacion = Instalar();
			var encontrada = Assert.Single( BMInstalaciones.ObtenerInstalacionesPorFactura( instalacion.IdProveedor, instalacion.Factura ) );
			Assert.Equal( instalacion.Id, encontrada.Id );
			Assert.Single( encontrada.Detalles );
		}

		[Fact]
		public void GuardarInstalacion_IdQueNoExisteSeGuardaComoNuevaYLuegoSeModifica()
		{
			var instalacion = Nueva();
			// For an id with no row, the first save is expected to insert the installation under a
			// new id, and the second save to update it.
			instalacion.Id = uint.MaxValue - 1;
			Assert.True( BMInstalaciones.GuardarInstalacion( instalacion ) );
			Assert.NotEqual( uint.MaxValue - 1, instalacion.Id );
			instalacion.Factura = "M" + instalacion.Id;
			Assert.True( BMInstalaciones.GuardarInstalacion( instalacion ) );
			Assert.Equal( instalacion.Factura, BMInstalaciones.ObtenerInstalacion( instalacion.Id ).Factura );
		}

		[Fact]
		public void SinPrivilegios_NoSeModificaNiSeCancela()
		{
			var instalacion = Instalar();
			var linea = instalacion.Detalles[ 0 ];
			// A fresh counter id has no privilege rows.
			BMPersonal.IdEmpleadoEnSesion = Nuevo();

			var error = Assert.Throws<TelnotraException>( () => BMInstalaciones.GuardarInstalacion( instalacion ) );
			Assert.Equal( "No tiene privilegios para modificar instalaciones.", error.Message );
			Assert.Throws<TelnotraException>( () => BMInstalaciones.CancelarInstalacion( instalacion.Id ) );
			Assert.Throws<TelnotraException>( () => BMInstalaciones.CancelarDetalleInstalacion( linea.Id ) );
		}

		[Fact]
		public void CancelarInstalacion_LiberaSusArticulos()
		{
			var instalacion = Instalar( 5, 5 );
			Assert.True( BMInstalaciones.CancelarInstalacion( instalacion.Id ) );
			Assert.Empty( BMInstalaciones.ObtenerInstalaciones( instalacion.Fecha, instalacion.Fecha, instalacion.IdProveedor, Status.Activo ) );
			// All 5 sold units were installed, so cancelling is expected to free all 5.
			Assert.Equal( 5u, Disponibles( instalacion.Detalles[ 0 ] ) );
		}

		[Fact]
		public void CancelarDetalleInstalacion_LiberaSusArticulos()
		{
			var instalacion = Instalar( 2, 5 );
			var linea = instalacion.Detalles[ 0 ];
			Assert.True( BMInstalaciones.CancelarDetalleInstalacion( linea.Id ) );
			Assert.Equal( Status.Cancelado, BMInstalaciones.ObtenerDetalleInstalacion( linea.Id ).Status );
			// Cancelling the only line frees its 2 units, leaving 5 of 5, and is expected to drop
			// the line from the report.
			Assert.Equal( 5u, Disponibles( linea ) );
			Assert.Empty( BMInstalaciones.ObtenerReporteInstalacion( instalacion.Id ).Rows );
		}

		[Fact]
		public void ValidarInstalacionesDisponibles_CuentaLasQueFaltanYFallaSinArticulos()
		{
			var instalacion = Instalar( 2, 5 );
			var linea = instalacion.Detalles[ 0 ];
			var venta = Assert.Single( BMInstalaciones.ValidarInstalacionesDisponiblesPorArticulo( instalacion.Detalles ) );
			Assert.Equal( "Antena " + linea.IdVenta, venta.Descripcion );
			// 5 sold minus the 2 installed leaves 3.
			Assert.Equal( 3u, venta.Disponibles );

			// Installing the other 3 uses up all 5, so the check is expected to throw with the
			// sale's description in its message.
			BMInstalaciones.GuardarDetalleInstalacion( instalacion, Linea( linea.IdVenta, 3 ) );
			var error = Assert.Throws<TelnotraException>( () => Disponibles( linea ) );
			Assert.Equal( "No quedan artículos por instalar de Antena " + linea.IdVenta + ".", error.Message );
		}

		[Fact]
		public void ObtenerDetalleInstalacion_UnaLinea()
		{
			var linea = Instalar( 4 ).Detalles[ 0 ];
			var leida = BMInstalaciones.ObtenerDetalleInstalacion( linea.Id );
			Assert.Equal( linea.IdVenta, leida.IdVenta );
			Assert.Equal( 4u, leida.Cantidad );
			Assert.Null( BMInstalaciones.ObtenerDetalleInstalacion( uint.MaxValue ) );
		}

		[Fact]
		public void ObtenerDetallesInstalacion_LasLineasDeLaInstalacion()
		{
			var instalacion = Instalar();
			BMInstalaciones.GuardarDetalleInstalacion( instalacion, Linea( Venta( 1 ), 1 ) );
			Assert.Equal( 2, BMInstalaciones.ObtenerDetallesInstalacion( instalacion.Id ).Count );
		}

		[Fact]
		public void ObtenerDetallesInstalacionPorVenta_LasLineasDeLaVentaConSuStatus()
		{
			var linea = Instalar().Detalles[ 0 ];
			BMInstalaciones.CancelarDetalleInstalacion( linea.Id );
			// A second, active line of the same sale on another installation; the cancelled line
			// is expected to come first.
			BMInstalaciones.GuardarDetalleInstalacion( Nueva(), Linea( linea.IdVenta, 1 ) );
			var lineas = BMInstalaciones.ObtenerDetallesInstalacionPorVenta( linea.IdVenta );
			Assert.Equal( 2, lineas.Count );
			Assert.Equal( Status.Cancelado, lineas[ 0 ].Status );
		}

		[Fact]
		public void ObtenerReporteInstalacion_UnaFilaPorLinea()
		{
			var linea = Instalar( 2 ).Detalles[ 0 ];
			var fila = (DataRow)Assert.Single( BMInstalaciones.ObtenerReporteInstalacion( linea.IdInstalacion ).Rows );
			Assert.Equal( "Antena " + linea.IdVenta, fila[ "Descripcion" ] );
			Assert.Equal( 20m, fila[ "Importe" ] );
		}
	}
}
