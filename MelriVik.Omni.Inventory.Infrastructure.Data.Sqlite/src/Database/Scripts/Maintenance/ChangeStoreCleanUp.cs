/*
 * Holds the SQL that MaintenanceRepository.ChangeStore runs when the store changes.
 * ChangeStoreCleanUp empties the store, terminal, staff, menu, customer, vendor, journal and
 * inventory-transaction tables. ChangeStoreCleanUpItem is appended only on request and also
 * empties the item, barcode, unit-of-measure and variant tables and DATASYNCTABLE.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.Maintenance
{
  public static class ChangeStoreCleanUp
    {
        public static string SqlStatements()
        {
            return @"
	delete from STORETABLE;
	delete from TERMINALTABLE; 
	delete from STAFFTABLE; 

	delete from MASKTABLE;
	delete from COUNTINGAREATABLE;
	delete from MENUHEADERTABLE;
	delete from MENULINETABLE;		 

	delete from CUSTOMERTABLE;
	delete from VENDORTABLE;
		
	delete from JOURNALLINESTABLE;
	delete from INVENTORYTRANSHEADERTABLE;
	delete from INVENTORYTRANSLINESTABLE;		
 
";
        }
    }

    public static class ChangeStoreCleanUpItem
    {
        public static string SqlStatements()
        {
            return @"
	delete from ITEMTABLE;
	delete from BARCODETABLE;  
	delete from ITEMUNITOFMEASURETABLE;   
	delete from EXTENDEDVARIANTVALUESTABLE;   
	delete from ITEMVARIANTREGISTRATIONTABLE;   

    delete from DATASYNCTABLE;
";
        }
    }
}
