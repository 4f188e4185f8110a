/*
 * Holds the version numbers and release date as mutable static fields; GetString joins major,
 * minor, revision and build with dots.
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
			return String.Format("{0}.{1}.{2}.{3}", VersionMajor, VersionMinor, VersionRevision, VersionBuild);
		}

	}
}
