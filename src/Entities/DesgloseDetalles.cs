using System.Data;
using System.Data.Common;

namespace Evlatia.Entities
{
	// Las filas del reporte tal como las entrega la base de datos.
	public class DesgloseDetalles : DataTable
	{
		public DesgloseDetalles( DbDataReader reader )
		{
			Load( reader );
		}
	}
}
