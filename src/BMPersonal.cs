namespace Evlatia.DataLibrary
{
	public class BMPersonal
	{
		// El programa que abre la sesión entrega aquí el empleado.
		public static uint IdEmpleadoEnSesion { get; set; }

		public static uint ObtenerIdEmpleadoEnSesion()
		{
			return IdEmpleadoEnSesion;
		}
	}
}
