/*
 * Makes sure the save-directory setting names an existing folder before any window opens. If it
 * doesn't, the setting is pointed at a product-named folder under the user's Videos known folder,
 * and that folder is created. Any IO, access or security failure there is logged and shown, and
 * the app shuts down. Otherwise the command-line arguments are parsed and handed to the main
 * window.
 */
using log4net;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace DravoNia.Recording.Applications
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        void Application_Startup( object sender, StartupEventArgs e )
        {
            var log = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );

            // A configured path that already exists is kept untouched; only an empty or missing
            // path triggers the fallback.
            if ( string.IsNullOrEmpty( DravoNia.Recording.Applications.Properties.Settings.Default.SaveDirectoryPath ) ||
                 !Directory.Exists( DravoNia.Recording.Applications.Properties.Settings.Default.SaveDirectoryPath ) )
            {
                try
                {
                    var videosDirectoryPath = KnownFolders.Videos.Path;
                    // Example: Videos at C:\Videos with product name P gives C:\Videos\P.
                    DravoNia.Recording.Applications.Properties.Settings.Default.SaveDirectoryPath = Path.Combine( videosDirectoryPath, ProductInformation.GetProductName() );

                    if ( !Directory.Exists( DravoNia.Recording.Applications.Properties.Settings.Default.SaveDirectoryPath ) )
                    {
                        Directory.CreateDirectory( DravoNia.Recording.Applications.Properties.Settings.Default.SaveDirectoryPath );
                    }
                }
                catch ( IOException ex )
                {
                    log.Error( ex );

                    MessageWindow.Show( ex.Message );

                    // Shutdown does not end this handler, so the return is needed to keep
                    // MainWindow from being created.
                    Shutdown();

                    return;
                }
                catch ( UnauthorizedAccessException ex )
                {
                    log.Error( ex );

                    MessageWindow.Show( ex.Message );

                    Shutdown();

                    return;
                }
                catch ( System.Security.SecurityException ex )
                {
                    log.Error( ex );

                    MessageWindow.Show( ex.Message );

                    Shutdown();

                    return;
                }
            }

            // Reached only once the save directory is settled.
            var commandLineArgs = CommandLineArgs.Parse( e.Args );

            var window = new MainWindow( commandLineArgs );
            window.Show();
        }
    }
}
