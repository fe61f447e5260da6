/*
 * Stores key/value settings in a SQLite SYSTEMSETTINGS table and builds a trial-licence check on
 * top of them. ValueSave and ValueGetByKey each open and close their own connection, and the trial
 * methods go through them using the key held in TrialLicenseKey. SaveTrialLicenseKey must run
 * before TrialLicenseDaysLeft can report anything but zero.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.SystemSettings
{
    using System;
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain;
    using MelriVik.Omni.Inventory.Core.Domain.SystemSettings;
    using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Utils;
    using Mono.Data.Sqlite;

    public class SystemSettingsRepository : ISystemSettingsRepository
    {
        /// <summary>
        /// The constructor gives these keys fixed setting names, but they stay settable, so a
        /// caller can redirect reads and writes to other rows.
        /// </summary>
        public string TrialLicenseKey { get; set; } 
        public string TerminalKey { get; set; } 
        public string StoreKey { get; set; }
        public string UrlKey { get; set; }
        public string TimeoutInSecKey { get; set; }
        public string BarcodeMaskPrefix { get; set; }

        public SystemSettingsRepository()
        {            
            TrialLicenseKey = "TrialLicense";
            TerminalKey = "Terminal";
            StoreKey = "Store";
            UrlKey = "Url";
            TimeoutInSecKey = "TimeoutInSec";
            BarcodeMaskPrefix = "Barcode.Mask.Prefix.StripCode";
        }

        public void SaveTrialLicenseKey()
        {
            // Writes only when no non-blank value is stored yet, so the first call fixes the trial
            // start and later calls keep it. A failure in this lookup escapes as the
            // InventoryException from ValueGetByKey, while a failure in encrypting or saving is
            // wrapped in a plain Exception.
            if (string.IsNullOrWhiteSpace(ValueGetByKey(TrialLicenseKey)))
            {
                try
                {
                    var encyptedDate = Encryption.Encrypt(DateTime.Now.Ticks.ToString());
                    ValueSave(TrialLicenseKey, encyptedDate);
                }
                catch(Exception ex)
                {
                    throw new Exception("Could not save trial licence key.", ex); 
                }
            }                
        }

        public int TrialLicenseDaysLeft()
        {
            var daysLeft = 0;
            var key = ValueGetByKey(TrialLicenseKey);
            if(string.IsNullOrWhiteSpace(key))
            {
                return daysLeft;
            }
            
            key = Encryption.Decrypt(key);
            // The decrypted text is read back as the tick count that SaveTrialLicenseKey
            // encrypted; a value that does not decrypt or parse throws here, outside any catch.
            var dt = new DateTime(Convert.ToInt64(key));
            if (dt.AddDays(30) >= DateTime.Now)
            {
                // TimeSpan.Days truncates: with the start saved 10 days and 1 hour ago, 19 days 23
                // hours remain and 19 is returned. Once 30 days have passed, the result stays 0.
                daysLeft =(int)(dt.AddDays(30) - DateTime.Now).Days;
            }

            return daysLeft;
        }

        /// <summary>
        /// When ID is the table's primary or unique key, INSERT OR REPLACE overwrites the existing
        /// row for that key instead of adding a second one.
        /// </summary>
        private string sqlSave = "INSERT OR REPLACE INTO SYSTEMSETTINGS(ID, VALUE) VALUES( @ID, @VALUE)";

        public void ValueSave(string key, string value)
        {
            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    using (var cmd = new SqliteCommand(sqlSave, cn))
                    {
                        cmd.Parameters.Add("@ID", DbType.String).Value = key;
                        cmd.Parameters.Add("@VALUE", DbType.String).Value = value;
                        cmd.ExecuteNonQuery();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_ValueSaveError, ex);
            }
        }

        public string ValueGetByKey(string key)
        {
            var factory = new SystemSettingsFactory();
            var value = "";

            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    using (var cmd = new SqliteCommand(getSettingsByIdCommandText, cn))
                    {
                        // A null key throws here, and the catch reports it as
                        // SqLite_ValueGetByKeyError.
                        cmd.Parameters.Add("@ID", DbType.String).Value = key.Trim();
                        var reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            value = factory.BuildEntity(reader).Value;
                        }
                        reader.Close();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_ValueGetByKeyError, ex);
            }
            // A missing row leaves the empty default in place, so a missing key and a blank stored
            // value both come back as an empty string.
            return value.Trim();
        }

        private static readonly string getSettingsByIdCommandText = "Select * From SYSTEMSETTINGS where ID=@ID";
    }
}
