using System;
using System.Reflection;
using System.Windows;

namespace WelrolorExtensionConfigUtility
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Manage references
            AppDomain.CurrentDomain.AssemblyResolve += (s, args) =>
            {
                // The handler serves dependencies from embedded resources named
                // "WelrolorExtensionConfigUtility.DLL.<name>.dll", so they do not have to ship beside
                // the executable.
                System.Reflection.AssemblyName support = new System.Reflection.AssemblyName(args.Name);
                var resourceName = "WelrolorExtensionConfigUtility.DLL." + support.Name + ".dll";

                // If the resource that is being requested is the satellite resources assembly, let the runtime probe for it normally
                if (support.Name == "WelrolorExtensionConfigUtility.resources")
                    return null;

                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    // Returning null lets the runtime carry on with its normal probing and fail in
                    // the usual way.
                    if (stream == null)
                        return null;
                    byte[] assemblyData = new byte[stream?.Length ?? 0];
                    // A single Read call is trusted to fill the whole buffer, which works for
                    // manifest resource streams that are held in memory.
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    return Assembly.Load(assemblyData);
                }
            };


            // Show the Splash Screen
            SplashScreen splashScreen = new SplashScreen("image/terrasplashscreen.png");
            // Passing true makes the splash close by itself once the application has finished
            // loading.
            splashScreen.Show(true);
            // Run the rest of the initialization
            MainWindow main = new MainWindow();
            main.Show();
        }
    }
}
