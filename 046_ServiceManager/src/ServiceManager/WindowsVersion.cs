using System;
using System.Linq;
using System.Security.Principal;

namespace ServiceManager
{
    /// <summary>
    /// Version numbers are packed into one double as major plus minor/100, so 6.1 means 6.1 and
    /// 10.0 means 10.0, and plain numeric comparisons order releases.
    /// </summary>
    internal class WindowsVersion
    {
        /// <summary>
        /// Получение версии ОС (01.2016)
        /// </summary>
        public static double OSVersion
        {
            get
            {
                var osv = Environment.OSVersion;
                // Example: version 6.3 becomes 6 + 3/100.0 = 6.03; the division by 100.0 must stay
                // floating point or the minor part is lost.
                double result = osv.Version.Major + osv.Version.Minor / 100.0;
                // Only values up to 6.00 are taken as reported; anything above asks the management
                // interface instead.
                if (result <= 6)
                {
                    // для версий ниже 10, определяем по стандартному коду...
                    return result;
                }

                // для версии 10 и выше стандартный код возвращает версию 6.2: 
                // переходим на более сложный код...
                result = Win8PlusOSVersion;
                
                return result;
            }
        }

        public static double Win8PlusOSVersion
        {
            get
            {
                using (var searcher =
                    new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
                {
                    // Reads the first Win32_OperatingSystem instance; the Version property is a
                    // dotted string such as "10.0.10586".
                    var os = searcher.Get().Cast<System.Management.ManagementObject>().FirstOrDefault();
                    var version = os.Properties["Version"].Value.ToString(); // Получить версию ОС...

                    // Default used when the version string has no minor part.
                    double result = 6.2;
                    var parts = version.Split('.');
                    if (parts.Length > 1)
                    {
                        // double.Parse uses the current culture; dotted parts are plain integers,
                        // so the decimal separator does not matter here.
                        result = double.Parse(parts[0]) + double.Parse(parts[1]) / 100.0;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Процесс запущен в Сессии0 (в контексте оболочки-службы, без User Interface) (01.2016)
        /// </summary>
        public static bool IsSession0
        {
            // Session 0 holds services and has no interactive desktop, so UI cannot be shown
            // there.
            get { return System.Diagnostics.Process.GetCurrentProcess().SessionId == 0; }
        }

        /// <summary>
        /// На системе установлена Win 7 и выше? (01.2016)
        /// </summary>
        public static bool IsWindows7
        {
            // Примечание:
            // юзать именно эту функцию на данный момент, т.к. только она корректно, в т.ч.
            // определяет Winn 8.1 и Win 10, которые стандартный код ОС определяет как Win8 (версия 6.2).
            get { return OSVersion >= 6 + 1 / 100.0; }
        }

        /// <summary>
        /// На системе установлена Win 10 и выше? (01.2016)
        /// </summary>
        public static bool IsWindows10
        {
            // Примечание:
            // юзать именно эту функцию на данный момент, т.к. только она корректно, в т.ч.
            // определяет Win10, которые стандартный код ОС определяет как Win8 (версия 6.2).
            get { return OSVersion >= 10; }
        }
    }
}
