namespace Evlatia.Entities
{
	public class StatusHelper
	{
		// La columna CveStatus.
		public static string ToString( Status status )
		{
			// Anything other than exactly Cancelado gives "A", the combined value 3 included.
			return status == Status.Cancelado ? "C" : "A";
		}

		// Las claves de un filtro.
		public static string ToMixedString( Status status )
		{
			// Codes follow enum order, so Activo | Cancelado gives "AC"; the value 0 gives an
			// empty string.
			var claves = string.Empty;
			foreach( Status valor in System.Enum.GetValues( typeof( Status ) ) )
			{
				if( status.HasFlag( valor ) )
					claves += ToString( valor );
			}
			return claves;
		}
	}
}
