/*
 * Returns the data hub build version text: it sends "(version)" through the service thread, reads
 * the first expression of the reply with LispString and returns that expression's second element.
 * Any exception yields null.
 */
using System;
using System.Text.RegularExpressions;

using Valrotia.DataHub.Security;

namespace Valrotia.DataHub
{
    public class VersionHelper
    {
        public static string GetDataHubBuildVersion()
        {
            try
            {
                LispString output = new LispString(SecurityManager.InternalInstance.ServiceThread?.DataHubCommand("(version)"));
                string[] version = output.GetNextExpression();

                string versionActual = null;
                // With fewer than two elements versionActual stays null, and that null is
                // returned.
                if (version != null && version.Length > 1)
                {
                    versionActual = version[1];

                    string regex = @"^Version (.* Build .*) at (.*)$";
                    Match match = Regex.Match(versionActual, regex);
                    if (match.Success && match.Groups.Count > 2)
                    {
                        string buildVersion = match.Groups[1].Value;
                        DateTime.TryParse(match.Groups[2].Value, out DateTime buildDate);
                    }
                }

                return versionActual;
            }
            catch
            {

            }

            return null;
        }
    }
}
