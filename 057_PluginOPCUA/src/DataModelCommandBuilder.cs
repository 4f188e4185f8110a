/*
 * Builds the text commands that declare a data point in a domain model, each one a parenthesised
 * keyword followed by quoted arguments. CreatePointCommands is the entry point. It emits the
 * domain, then one assembly for each ancestor of the parent point from the root down, with a
 * subassembly linking each non-root ancestor to its parent. It then adds the point as a private
 * attribute and ends with an instance of the topmost assembly, or of the _root keyword.
 */
using System;
using System.Collections.Generic;
using Valrotia;

namespace Plugin_OPCUA
{
    public class DataModelCommandBuilder
    {
        private const String cKeyword_domain = "domain";
        private const String cKeyword_assembly = "assembly";
        private const String cKeyword_subassembly = "subassembly";
        private const String cKeyword_private_attribute = "private_attribute";
        private const String cKeyword_instance = "instance";
        private const String cKeyword_root = "_root";

        public static void CreatePointCommands(string domainName, Valrotia.DataPointBase parentPoint, string pointName, out List<string> commands)
        {
            commands = new List<string>();
            commands.Add(CreateDomain(domainName));

            if (parentPoint != null)
            {
                // Example: for domain d and point x under P, where P sits under R and R has no
                // parent, the list after the domain is (assembly d R), (assembly d P),
                // (subassembly d P.ParentName P P.ShortName) and then (private_attribute d P x
                // ...).
                CreateSubAssemblyCommands(domainName, parentPoint, pointName, commands);
                commands.Add(CreatePrivateAttribute(domainName, parentPoint.BaseName, pointName));

                String assemblyName = GetAssemblyName(parentPoint);
                if (!String.IsNullOrEmpty(assemblyName))
                {
                    commands.Add(CreateInstance(domainName, assemblyName, assemblyName));
                }
                else
                {
                    commands.Add(CreateInstanceRoot(domainName));
                }
            }
            else
            {
                // Without a parent the point hangs off the _root keyword and the only instance is
                // the root instance, giving three commands in total.
                commands.Add(CreatePrivateAttribute(domainName, cKeyword_root, pointName));
                commands.Add(CreateInstanceRoot(domainName));
            }
        }

        public static void CreateAssemblyCommands(string domainName, DataPointBase parentPoint, string point, IList<string> commands)
        {
            commands.Add(CreateAssembly(domainName, parentPoint.BaseName));
        }

        public static void CreateSubAssemblyCommands(string domainName, DataPointBase parentPoint, string pointName, IList<string> commands)
        {
            // The recursion reaches the root first, so assemblies are appended from the outermost
            // ancestor inward; the root gets an assembly but no subassembly.
            if (parentPoint.Parent != null)
            {
                CreateSubAssemblyCommands(domainName, parentPoint.Parent, parentPoint.BaseName, commands);
                CreateAssemblyCommands(domainName, parentPoint, pointName, commands);
                commands.Add(CreateSubAssembly(domainName, parentPoint.ParentName, parentPoint.BaseName, parentPoint.ShortName));
            }
            else
            {
                CreateAssemblyCommands(domainName, parentPoint, pointName, commands);
            }
        }

        /// <summary>
        /// Returns the BaseName of the highest ancestor whose BaseName is non-empty, checked from
        /// the root down; in the P-under-R example it returns R's name. A null point returns null.
        /// </summary>
        public static String GetAssemblyName(Valrotia.DataPointBase parentPoint)
        {
            if (parentPoint == null)
            {
                return null;
            }

            String parentAssemblyName = GetAssemblyName(parentPoint.Parent);
            if (!String.IsNullOrEmpty(parentAssemblyName))
            {
                return parentAssemblyName;
            }

            return parentPoint.BaseName;
        }

        public static String CreateDomain(String domainName)
        {
            return String.Format("({0} \"{1}\")", cKeyword_domain, domainName);
        }

        public static String CreateAssembly(String domainName, String assemblyName)
        {
            return String.Format("({0} \"{1}\" \"{2}\")", cKeyword_assembly, domainName, assemblyName);
        }

        public static String CreateSubAssembly(String domainName, String parentName, String subAssemblyName, String displayName)
        {
            return String.Format("({0} \"{1}\" \"{2}\" \"{3}\" \"{4}\")", cKeyword_subassembly, domainName, parentName, subAssemblyName, displayName);
        }

        public static String CreatePrivateAttribute(String domainName, String parentName, String pointName)
        {
            // Every private attribute gets the same fixed trailing fields: the literal "empty",
            // rw, an empty string and 0.
            return String.Format("({0} \"{1}\" \"{2}\" \"{3}\" \"empty\" rw \"\" 0)", cKeyword_private_attribute, domainName, parentName, pointName);
        }

        public static String CreateInstanceRoot(String domainName)
        {
            // Unlike the arguments in the other commands, the two _root keywords are written
            // without quotes.
            return String.Format("({0} \"{1}\" {2} {3})", cKeyword_instance, domainName, cKeyword_root, cKeyword_root);
        }

        public static String CreateInstance(String domainName, String assemblyName, String displayName)
        {
            return String.Format("({0} \"{1}\" \"{2}\" \"{3}\")", cKeyword_instance, domainName, assemblyName, displayName);
        }
    }
}
