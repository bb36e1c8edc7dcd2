// Stand-in for the outside data framework: what an entity implements to be filled from a row.
using System.Data.Common;

namespace Telnotra.Data
{
	public interface IEntity
	{
		void Extract( DbDataReader reader );
	}
}
