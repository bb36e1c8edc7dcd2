/*
 * As flags, Activo | Cancelado (3) selects both statuses in a filter.
 */
using System;

namespace Evlatia.Entities
{
	[Flags]
	public enum Status
	{
		Activo = 1,
		Cancelado = 2
	}
}
