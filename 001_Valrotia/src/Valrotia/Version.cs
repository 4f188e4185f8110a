/*
 * Holds the version number parts as mutable static fields. GetString joins the four numeric parts
 * with dots, in major, minor, revision, build order.
 */
using System;

namespace Valrotia
{
    public static class Version
    {
        public static int VersionMajor = 10;
        public static int VersionMinor = 0;
        public static int VersionRevision = 2;
        public static int VersionBuild = 948;
        public static DateTime VersionDate = DateTime.Parse("2023-03-02");
        public static string GetString()
        {
            return string.Format("{0}.{1}.{2}.{3}", VersionMajor, VersionMinor, VersionRevision, VersionBuild);
        }
    }
}
