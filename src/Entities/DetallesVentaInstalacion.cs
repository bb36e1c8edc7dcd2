/*
 * A plain list of sale lines with units left to install.
 */
using System.Collections.Generic;

namespace Evlatia.Entities
{
	public class DetallesVentaInstalacion : List<DetalleVentaInstalacion>
	{
	}
}
