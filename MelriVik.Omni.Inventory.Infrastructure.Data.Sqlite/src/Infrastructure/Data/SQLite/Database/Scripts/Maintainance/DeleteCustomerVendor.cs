/*
 * Returns a SQL script that empties the customer and vendor tables in one batch.
 */
using System.Linq;

namespace Infrastructure.Data.SQLite.Database.Scripts.Maintainance
{
	public static class DeleteCustomerVendor
	{
		public static string SqlDeleteCustomerVendor()

		{
			return @"
	delete from CUSTOMERTABLE;
	delete from VENDORTABLE;  
";
		}

	}
}
