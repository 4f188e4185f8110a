/*
 * Collects InTouch license details and machine statistics. InTouchLicensing trims the installed
 * version to major.minor and picks a license type: PricingBlock at 17 or above, otherwise a lookup
 * in the shared license data. InTouchStatistics refills one collection with five name/value pairs
 * on each call, taking the serial from InTouchLicensing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Win32;
using ElleLix;
using ElleLix.CloudHistorian.Contract;

namespace aahInSightStats
{
    public static class Constants
    {
        /// <summary>
        /// InTouch Product Upgrade Code. Used to detect if InTouch is installed.
        /// </summary>
        public static readonly string InTouchUpgradeCode = "{7F57F728-B11A-44D8-B095-B989DA2FD4F2}";
    }

    public class InTouchLicensing : IPublisherLicensing
    {
        /// <summary>
        /// Shared by all instances, and each constructor call processes the license file again, so
        /// the data is loaded before GetLicensingInfo queries it.
        /// </summary>
        static ExtractLicenseInfo licenseInfo = new ExtractLicenseInfo();
        public InTouchLicensing()
        {
            licenseInfo.ProcessLicenseFile();
        }

        public LicensingResponse GetLicensingInfo()
        {
            string product = "InTouch";
            LicensingResponse lic;
            string version;

            version = ExtractProductInfo.GetProductVersion(Constants.InTouchUpgradeCode);
            if (!string.IsNullOrEmpty(version))
            {
                // Keeps only the major and minor parts, so "16.2.100" becomes "16.2", the form
                // parsed below and used as the lookup key.
                string[] versionArray = version.Split('.');
                version = versionArray[0] + '.' + versionArray[1];
            }

            // Version here is the full untrimmed string, and the placeholder serial stays only in
            // the 17-and-above branch.
            lic = new LicensingResponse()
            {
                LicenseType = LicenseType.ConcurrentlyLicensed,
                SerialNumber = "00000",
                ProductName = "InTouch",
                Version = ExtractProductInfo.GetProductVersion(Constants.InTouchUpgradeCode)
            };

            // Invariant culture makes "16.2" parse with a dot on any locale, giving 16.2, which
            // goes to the lookup branch.
            if (Convert.ToDouble(version, CultureInfo.InvariantCulture) >= 17)
            {
                lic.LicenseType = LicenseType.PricingBlock;
            }
            else
            {
                lic.LicenseType = licenseInfo.GetLicenseType(product, version);
                lic.SerialNumber = licenseInfo.GetSerialNo(product, version);
            }

            return lic;
        }

    }
    public class InTouchStatistics : IPublisherStatistics
    {
        /// <summary>
        /// Cleared and refilled on every call, so callers get the same object holding only the
        /// latest values.
        /// </summary>
        Collection<StatisticsValue> Statistics = new Collection<StatisticsValue>();
        static InTouchLicensing LicenseInfo = new InTouchLicensing();

        public ICollection <StatisticsValue> GetStatistics()
        {
            Statistics.Clear();

            string app = ExtractProductInfo.GetProductName(Constants.InTouchUpgradeCode);
            string version = ExtractProductInfo.GetProductVersion(Constants.InTouchUpgradeCode);

            Statistics.Add(new StatisticsValue() { Name = "Application", Value = app});
            Statistics.Add(new StatisticsValue() { Name = "Version", Value = version});
            Statistics.Add(new StatisticsValue() { Name = "Serial", Value = (InTouchStatistics.LicenseInfo.GetLicensingInfo()).SerialNumber});
            // Gives the standard-time name even while daylight time is in effect.
            Statistics.Add(new StatisticsValue() { Name = "TimeZone", Value = System.TimeZone.CurrentTimeZone.StandardName});
            Statistics.Add(new StatisticsValue() { Name = "OperatingSystem", Value = ExtractMachineInfo.GetOSName()});

            return Statistics;
        }

    }
}
