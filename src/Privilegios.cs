/*
 * Checks that the session employee holds a named permission through the Privilegios.Validar
 * command. A count of 0 throws a TelnotraException carrying the caller's message.
 */
using System;
using Telnotra.Data;
using Telnotra.Data.Commands;
using Telnotra.Exceptions;
using Evlatia.DataLibrary.Configuration;

namespace Evlatia.DataLibrary
{
	public class Privilegios
	{
		public const string PERMISO_INSTALACIONES_MODIFICAR = "INSTALACIONES_MODIFICAR";
		public const string PERMISO_INSTALACIONES_CANCELAR = "INSTALACIONES_CANCELAR";

		public static void ValidarPermiso( string permiso, string mensaje )
		{
			var cmd = CommandsHelper.GetCommand( "Privilegios.Validar" );

			cmd[ "P_IdEmpleado" ] = BMPersonal.ObtenerIdEmpleadoEnSesion();
			cmd[ "P_Permiso" ] = permiso;

			// A null result also converts to 0, so it is refused too.
			if( Convert.ToUInt32( SqlHelper.ExecuteScalar( Globales.ConnectionString, cmd ) ) == 0 )
				throw new TelnotraException( mensaje );
		}
	}
}
