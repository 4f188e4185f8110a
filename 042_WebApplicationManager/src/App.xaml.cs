/*
 * Turns the command-line arguments into the QueryArgs name/value collection before the base
 * startup logic runs.
 */
namespace WebApplicationManager
{
    using System.Windows;
    using System.Web;

    using System.Collections.Specialized;



    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        public NameValueCollection QueryArgs;

          protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                var arg = e.Args[0];

                if (arg.StartsWith("lormelin://", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] parts = arg.Split(new[] { '?' }, 2);
                    if (parts.Length > 1)
                        QueryArgs =HttpUtility.ParseQueryString(parts[ 1 ]);
                }
                else
                {
                    QueryArgs = new NameValueCollection();
                    foreach (var part in e.Args )
                    {
                        // Only the first '=' splits, so "url=x=y" gives key url and value "x=y";
                        // arguments without '=' are skipped.
                        string[] parts = part.Split( new[] {'='}, 2 );
                        if ( parts.Length == 2 )
                            QueryArgs.Add( parts[ 0 ], parts[ 1 ] );
                    }
                }
            }


            // Runs last, so QueryArgs is already filled in when the base startup code runs.
            base.OnStartup(e);
        }



    }
}
