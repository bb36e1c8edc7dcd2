// Stand-in for the outside data framework's exception: the message formatted with its arguments.
using System;

namespace Telnotra.Exceptions
{
	public class TelnotraException : Exception
	{
		public TelnotraException( string message, params object[] args )
			: base( args.Length == 0 ? message : string.Format( message, args ) )
		{
		}
	}
}
