using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using Valrotia;

namespace Plugin_WWHistorian
{
  public partial class DataTemplates : UserControl
  {
    public DataTemplates()
    {
      InitializeComponent ( );
    }

    private void BGetToken_Click ( Object sender , RoutedEventArgs e )
    {
      SettingsProperty insightApiKeyProperty = ( sender as Button ).DataContext as SettingsProperty;
      // GetTempFileName creates an empty file, so the existence check below alone cannot show the
      // tool ran; a failed run or an empty file leaves the key unchanged.
      String foldername = Path.GetTempFileName ( );

      ProcessStartInfo processToken = new ProcessStartInfo ( Path.Combine ( PluginClass.m_MainThread.m_InstallDir , @"InsightPublisher\aahCloudConfigurator.exe" ) );
      processToken.CreateNoWindow = true;
      processToken.UseShellExecute = true;
      processToken.WindowStyle = ProcessWindowStyle.Hidden;
      processToken.Arguments = String.Format ( "-C -S -F=\"{0}\"" , foldername );

      try
      {
        var process = Process.Start ( processToken );
        // Blocks the UI thread until the tool exits, since the token file is read only afterwards.
        process.WaitForExit ( );

        // Read the token from the file
        if ( File.Exists ( foldername ) )
        {
          // Whitespace is trimmed so a trailing newline from the tool does not end up in the
          // Authorization header.
          String token = File.ReadAllText ( foldername ).Trim ( );
          if ( process.ExitCode == 0 && token.Length > 0 )
            insightApiKeyProperty.SetValue ( token );
          File.Delete ( foldername );
        }
      }
      catch ( Exception )
      {
        // continue on
      }
    }
  }
}
