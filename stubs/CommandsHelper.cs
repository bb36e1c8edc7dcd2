// Stand-in for the outside data framework: hands out the stored-procedure command of a name.
namespace Telnotra.Data.Commands
{
	public class CommandsHelper
	{
		public static Command GetCommand( string name )
		{
			return new Command( name );
		}
	}
}
