// Stand-in for the outside data framework: its own transaction only when none is handed in, rolled back
// when disposed uncommitted.
using System.Data.Common;

namespace Telnotra.Data.Wrappers
{
	public class TransactionWrapper : ConnectionWrapper
	{
		private readonly bool propia;

		public DbTransaction Transaction { get; }

		public TransactionWrapper( string connectionString ) : this( connectionString, null, null )
		{
		}

		public TransactionWrapper( string connectionString, DbConnection connection, DbTransaction transaction )
			: base( connectionString, connection, transaction )
		{
			propia = transaction == null;
			Transaction = transaction ?? Connection.BeginTransaction();
		}

		public void Commit()
		{
			if( propia )
				Transaction.Commit();
		}

		public override void Dispose()
		{
			if( propia )
				Transaction.Dispose();
			base.Dispose();
		}
	}
}
