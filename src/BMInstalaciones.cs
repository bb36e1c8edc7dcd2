/*
 * Business layer for installations and their line items, passing each call through to
 * DAInstalaciones. It adds the session employee's id from BMPersonal as the modifier, or as the
 * user filter on listings. It checks privileges before changing an existing row or cancelling.
 * Saves look up an existing id first and reset it to 0 when no stored row is found. The
 * availability check runs its lookups over one shared connection. GuardarDetalleInstalacion writes
 * the header and one detail inside a single transaction.
 */
using System;
using Telnotra.Data.Wrappers;
using Telnotra.Exceptions;
using Evlatia.DataLibrary.Data;
using Evlatia.Entities;

namespace Evlatia.DataLibrary
{
	public class BMInstalaciones
	{
		public static Instalacion ObtenerInstalacion( uint id, bool incluirDetalles = true )
		{
			return DAInstalaciones.Obtener( id, incluirDetalles: incluirDetalles );
		}

		public static Instalaciones ObtenerInstalaciones( DateTime fechaInicial, DateTime fechaFinal, uint idProveedor, Status status, uint pagina = 0, uint registros = 0 )
		{
			// The session employee id goes in as the user argument, next to the paging values,
			// which are passed through unchanged.
			return DAInstalaciones.Obtener( fechaInicial, fechaFinal, idProveedor, status, BMPersonal.ObtenerIdEmpleadoEnSesion(), pagina, registros );
		}

		public static Instalaciones ObtenerInstalacionesPorFactura( uint idProveedor, string factura )
		{
			return DAInstalaciones.ObtenerPorFactura( idProveedor, factura );
		}

		public static bool GuardarInstalacion( Instalacion registro, bool incluirDetalles = true )
		{
			// There are three cases. Id 0 skips both the lookup and the privilege check. A nonzero
			// id with no stored row is reset to 0, also without a privilege check. Only an id that
			// still exists needs the modify privilege.
			var id = registro.Id;
			if( id != 0 )
			{
				if( DAInstalaciones.Obtener( id ) == null )
					registro.Id = 0;
				else Privilegios.ValidarPermiso( Privilegios.PERMISO_INSTALACIONES_MODIFICAR, DataLibrary.Properties.Resources.ModificarInstalacionSinPrivilegios );
			}

			// Set after the checks so any modifier value supplied by the caller is overwritten
			// with the session employee.
			registro.ModificadoPor = BMPersonal.ObtenerIdEmpleadoEnSesion();
			return DAInstalaciones.Guardar( registro, incluirDetalles: incluirDetalles );
		}

		public static bool CancelarInstalacion( uint id )
		{
			// The cancel privilege is checked with a null message argument, unlike the modify
			// checks, which pass a resource message.
			Privilegios.ValidarPermiso( Privilegios.PERMISO_INSTALACIONES_CANCELAR, null );
			return DAInstalaciones.Cancelar( id, BMPersonal.ObtenerIdEmpleadoEnSesion() );
		}

        public static DetalleInstalacion ObtenerDetalleInstalacion( uint id )
        {
            return DAInstalaciones.ObtenerDetalle( id );
        }

        public static DetallesInstalacion ObtenerDetallesInstalacion( uint idInstalacion )
        {
            return DAInstalaciones.ObtenerDetalles( idInstalacion );
        }

		public static DetallesInstalacion ObtenerDetallesInstalacionPorVenta( uint idVenta )
		{
			return DAInstalaciones.ObtenerDetallesPorVenta( idVenta );
		}

		public static DetallesVentaInstalacion ValidarInstalacionesDisponiblesPorArticulo( DetallesInstalacion detalles )
		{
			var resultado = new DetallesVentaInstalacion();
			// One connection is opened here and passed to both lookups for every item, then
			// disposed when the loop ends.
			using( var wrapper = new ConnectionWrapper( DataLibrary.Configuration.Globales.ConnectionString ) )
			{
				var conexion = wrapper.Connection;
				
				foreach( DetalleInstalacion registro in detalles )
				{
					var venta = registro.IdVenta;
					var articulo = registro.IdArticulo;

					var detalle = DAVentas.ObtenerDetallePorArticuloParaInstalacion( venta, articulo, conexion );
					var disponible = DAInstalaciones.ObtenerArticulosDisponiblesParaInstalar( venta, articulo, conexion );

					// The first item with no installable units throws, using the sale detail's
					// description as the message argument. A list comes back only when every item
					// has at least one unit available.
					if(disponible < 1)
					{
						throw new TelnotraException( DataLibrary.Properties.Resources.InstalacionArticuloNoDisponible, detalle.Descripcion );
					}

					// The available count is copied onto the sale detail returned for the item.
					// For example, 3 units still installable gives Disponibles = 3.
					detalle.Disponibles = disponible;
					resultado.Add( detalle );
				}
			}
			return resultado;
		}

        public static DesgloseDetalles ObtenerReporteInstalacion( uint idInstalacion )
        {
            return DAInstalaciones.ObtenerReporteInstalacion( idInstalacion );
        }

		public static bool GuardarDetalleInstalacion( Instalacion instalacion, DetalleInstalacion registro )
		{
			var usuario = BMPersonal.ObtenerIdEmpleadoEnSesion();
			bool resultado = false;
			using( var wrapper = new TransactionWrapper( DataLibrary.Configuration.Globales.ConnectionString ) )
			{
				var id = registro.Id;
				// Same rule as GuardarInstalacion, but the existence lookup runs on the
				// transaction's connection.
				if( id != 0 )
				{
					if( DAInstalaciones.ObtenerDetalle( id, wrapper.Connection ) == null )
						registro.Id = 0;
					else Privilegios.ValidarPermiso( Privilegios.PERMISO_INSTALACIONES_MODIFICAR, DataLibrary.Properties.Resources.ModificarInstalacionSinPrivilegios );
				}

				instalacion.ModificadoPor = usuario;
				// The header is saved with incluirDetalles false, so its reload skips the detail
				// query. A failed header save throws, which skips Commit.
				if( !DAInstalaciones.Guardar( instalacion, wrapper.Connection, wrapper.Transaction, false ) )
					throw new TelnotraException( DataLibrary.Properties.Resources.InstalacionNoGuardada );

				// The detail is linked to the header's id, which is only known after the header
				// save above. This covers a header that was new.
				registro.IdInstalacion = instalacion.Id;
				registro.ModificadoPor = usuario;
				resultado = DAInstalaciones.GuardarDetalle( registro, wrapper.Connection, wrapper.Transaction );

				if( resultado )
				{
					// On success the header's Detalles collection is emptied or created and holds
					// only this detail. Other details already loaded on the object are dropped
					// from it.
					if( instalacion.Detalles == null )
						instalacion.Detalles = new DetallesInstalacion();
					else instalacion.Detalles.Clear();

					instalacion.Detalles.Add( registro );
				}

				// Reached whether or not the detail save returned true; only an exception skips
				// the commit.
				wrapper.Commit();
			}
			return resultado;
		}

		public static bool CancelarDetalleInstalacion( uint id )
		{
			// Cancelling a detail checks the modify privilege, not the cancel privilege used for
			// whole installations.
			Privilegios.ValidarPermiso( Privilegios.PERMISO_INSTALACIONES_MODIFICAR, DataLibrary.Properties.Resources.ModificarInstalacionSinPrivilegios );
			return DAInstalaciones.CancelarDetalle( id, BMPersonal.ObtenerIdEmpleadoEnSesion() );
		}
	}
}
