/*
 * Fetches the sale line of one article in one sale through the VentasDeta.ObtenerPorArticulo
 * command, as a DetalleVentaInstalacion; an already open connection can be passed in to run it on.
 */
using System.Data.Common;
using Telnotra.Data.Commands;

namespace Evlatia.DataLibrary.Data
{
	using Configuration;
	using Entities;

	public class DAVentas
	{
		public static DetalleVentaInstalacion ObtenerDetallePorArticuloParaInstalacion( uint idVenta, uint idArticulo, DbConnection conexion = null )
		{
			var cmd = CommandsHelper.GetCommand( "VentasDeta.ObtenerPorArticulo" );

			cmd[ "P_IdVenta" ] = idVenta;
			cmd[ "P_IdArticulo" ] = idArticulo;

			return cmd.GetEntity( Globales.ConnectionString, typeof( DetalleVentaInstalacion ), conexion ) as DetalleVentaInstalacion;
		}
	}
}
