/*
 * Extract reads only Descripcion, so Disponibles stays 0 unless the caller sets it.
 */
using System.Data.Common;
using Telnotra.Data;

namespace Evlatia.Entities
{
	public class DetalleVentaInstalacion : IEntity
	{
		public string Descripcion { get; set; }
		public uint Disponibles { get; set; }

		public void Extract( DbDataReader reader )
		{
			Descripcion = reader[ "Descripcion" ].ToString();
		}
	}
}
