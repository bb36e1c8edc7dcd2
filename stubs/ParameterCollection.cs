// Stand-in for the outside data framework: a command's parameter values by name.
using System.Collections.Generic;

namespace Telnotra.Data.Parameters
{
	public class ParameterCollection : Dictionary<string, object>
	{
	}
}
