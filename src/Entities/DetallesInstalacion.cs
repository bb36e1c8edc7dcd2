/*
 * The reader constructor reads every remaining row into one line each; no rows gives an empty
 * list.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace Evlatia.Entities
{
	public class DetallesInstalacion : List<DetalleInstalacion>
	{
		public DetallesInstalacion()
		{
		}

		public DetallesInstalacion( DbDataReader reader )
		{
			while( reader.Read() )
			{
				var detalle = new DetalleInstalacion();
				detalle.Extract( reader );
				Add( detalle );
			}
		}
	}
}
