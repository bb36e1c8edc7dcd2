/*
 * As an IEntity this list fills itself from every remaining reader row. Extract appends without
 * clearing, so a second call adds to the list.
 */
using System.Collections.Generic;
using System.Data.Common;
using Telnotra.Data;

namespace Evlatia.Entities
{
	public class Instalaciones : List<Instalacion>, IEntity
	{
		public Instalaciones()
		{
		}

		public Instalaciones( DbDataReader reader )
		{
			Extract( reader );
		}

		public void Extract( DbDataReader reader )
		{
			while( reader.Read() )
				Add( new Instalacion( reader ) );
		}
	}
}
