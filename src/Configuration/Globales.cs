namespace Evlatia.DataLibrary.Configuration
{
	public class Globales
	{
		// La fija quien usa la biblioteca.
		public static string ConnectionString { get; set; }
	}
}
