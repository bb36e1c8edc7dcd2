/*
 * An installation header: provider, date, invoice, tax percentage, tax and total. Extract reads
 * only the current row, so the caller must already have advanced the reader with Read.
 */
using System;
using System.Data.Common;
using Telnotra.Data;

namespace Evlatia.Entities
{
	public class Instalacion : IEntity
	{
		public uint Id { get; set; }
		public uint IdProveedor { get; set; }
		public DateTime Fecha { get; set; }
		public string Factura { get; set; }
		public decimal PorcentajeImpuesto { get; set; }
		public decimal Impuesto { get; set; }
		public decimal Importe { get; set; }
		public uint ModificadoPor { get; set; }
		/// <summary>
		/// Extract never fills this, so it stays null until the caller sets it.
		/// </summary>
		public DetallesInstalacion Detalles { get; set; }

		public Instalacion()
		{
		}

		public Instalacion( DbDataReader reader )
		{
			Extract( reader );
		}

		public void Extract( DbDataReader reader )
		{
			Id = Convert.ToUInt32( reader[ "Id" ] );
			IdProveedor = Convert.ToUInt32( reader[ "IdProveedor" ] );
			Fecha = Convert.ToDateTime( reader[ "Fecha" ] );
			Factura = reader[ "Factura" ].ToString();
			PorcentajeImpuesto = Convert.ToDecimal( reader[ "PorcentajeImpuesto" ] );
			Impuesto = Convert.ToDecimal( reader[ "Impuesto" ] );
			Importe = Convert.ToDecimal( reader[ "Importe" ] );
			ModificadoPor = Convert.ToUInt32( reader[ "ModificadoPor" ] );
		}
	}
}
