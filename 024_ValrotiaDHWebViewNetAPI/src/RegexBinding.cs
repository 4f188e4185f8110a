using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Valrotia.DHWebViewNetAPI
{
    // Inside the namespace, so these names win over the plugin framework's Valrotia.DataPoint and kin.
    using Valrotia.DataHubAPI;

    /// <summary>
    /// The information associated with a regex binding.
    /// This stores the details of any point in the datahub
    /// that matched the regular expresion
    /// </summary>
    public class RegexBinding
    {
        private Regex MyRegex;

        /// <summary>
        /// All the points that currently match the regular expression
        /// </summary>
        public List<PointBinding> PointBindings { get; private set; }

        /// <summary>
        /// The regular expression
        /// </summary>
        public string Expression { get; private set; }

        /// <summary>
        /// What function is called when a point matching the expression changes
        /// </summary>
        public DataPoint.PointChangedDelegate Event { get; private set; }

        /// <summary>
        /// The userdata that is sent with the event when a point matching the expression changes
        /// </summary>
        public Object Userdata { get; private set; }

        /// <summary>
        /// Constructs a new regex binding
        /// </summary>
        /// <param name="regex">The regex that will be used to find the points to bind to</param>
        /// <param name="ev">The function that will be executed when points matching regex change</param>
        /// <param name="userdata">The userdata that will be sent with the event whenever points matching regex change</param>
        public RegexBinding(String regex, DataPoint.PointChangedDelegate ev, Object userdata)
        {
            // Starts with no matched points; matches are added one at a time through
            // AddPointBinding.
            PointBindings = new List<PointBinding>();
            Expression = regex;
            Event = ev;
            Userdata = userdata;
            // The expression is compiled here, so an invalid pattern throws from the constructor
            // and a null one throws ArgumentNullException.
            MyRegex = new Regex(Expression);
        }

        /// <summary>
        /// Adds a point matching the binding to the list of current point matches
        /// </summary>
        /// <param name="binding">The point binding to add</param>
        public void AddPointBinding(PointBinding binding)
        {
            // No check for duplicates is made; adding the same point twice lists it twice.
            PointBindings.Add(binding);
        }

        /// <summary>
        /// Returns whether a given pointname is a match to the regular expression
        /// </summary>
        /// <param name="pointname">the pointname of interest</param>
        /// <returns>whether the point is a match</returns>
        public bool IsMatch(string pointname)
        {
            // Unanchored, so the pattern matches anywhere within the name unless it uses ^ or $
            // itself. A null point name throws ArgumentNullException.
            return MyRegex.IsMatch(pointname);
        }
    }
}
