/*
 * One installation line: units of a sold article, identified by sale and article, installed under
 * an installation, with unit price, tax and amount. Extract fills it from the current reader row.
 */
using System;
using System.Data.Common;
using Telnotra.Data;

namespace Evlatia.Entities
{
	public class DetalleInstalacion : IEntity
	{
		public uint Id { get; set; }
		public uint IdInstalacion { get; set; }
		public uint IdVenta { get; set; }
		public uint IdArticulo { get; set; }
		public uint Cantidad { get; set; }
		public decimal Unitario { get; set; }
		public decimal Impuesto { get; set; }
		public decimal Importe { get; set; }
		/// <summary>
		/// Lines built in code start Activo; Extract overwrites this from CveStatus.
		/// </summary>
		public Status Status { get; set; } = Status.Activo;
		public uint ModificadoPor { get; set; }

		public void Extract( DbDataReader reader )
		{
			// Every column must be present and non-null, since Convert throws on DBNull.
			Id = Convert.ToUInt32( reader[ "Id" ] );
			IdInstalacion = Convert.ToUInt32( reader[ "IdInstalacion" ] );
			IdVenta = Convert.ToUInt32( reader[ "IdVenta" ] );
			IdArticulo = Convert.ToUInt32( reader[ "IdArticulo" ] );
			Cantidad = Convert.ToUInt32( reader[ "Cantidad" ] );
			Unitario = Convert.ToDecimal( reader[ "Unitario" ] );
			Impuesto = Convert.ToDecimal( reader[ "Impuesto" ] );
			Importe = Convert.ToDecimal( reader[ "Importe" ] );
			// Only the code "C" maps to Cancelado; any other code, unknown ones included, maps to
			// Activo.
			Status = reader[ "CveStatus" ].ToString() == StatusHelper.ToString( Status.Cancelado ) ? Status.Cancelado : Status.Activo;
			ModificadoPor = Convert.ToUInt32( reader[ "ModificadoPor" ] );
		}
	}
}
