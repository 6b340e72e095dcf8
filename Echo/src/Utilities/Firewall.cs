/*
 * Adds and deletes Windows Firewall rules by running netsh advfirewall elevated. Each public
 * method builds one argument string from the caller's values and hands it to RunProcess, which
 * waits for netsh to finish.
 */
using System.Diagnostics;

namespace Echo.Utilities
{
    public class Firewall
    {
        public static void AddRule(string name, string dir, string action, string options = "")
        {
            // Quotes are stripped from the name so it cannot end the quoted argument; dir, action
            // and options are passed through as given.
            string str = $"advfirewall firewall add rule name=\"{StripQuotes(name)}\" dir={dir} action={action}{(!string.IsNullOrEmpty(options) ? $" {options}" : string.Empty)}";
            RunProcess(str);
        }

        public static void DeleteRule(string name)
        {
            RunProcess($"advfirewall firewall delete rule name=\"{StripQuotes(name)}\"");
        }
        /// <summary>
        /// This overload narrows the deletion by direction, and appends options after a space only
        /// when they are non-empty.
        /// </summary>
        public static void DeleteRule(string name, string dir, string options = "")
        {
            RunProcess($"advfirewall firewall delete rule name=\"{StripQuotes(name)}\" dir={dir}{(!string.IsNullOrEmpty(options) ? $" {options}" : string.Empty)}");
        }

        private static string StripQuotes(string value)
        {
            // A null name stays null and is rendered empty inside the interpolated command.
            return value?.Replace("\"", string.Empty);
        }

        private static void RunProcess(string arguments)
        {
            Process process = new System.Diagnostics.Process();
            // The runas verb, which requests elevation, is honoured only with UseShellExecute set
            // to true.
            process.StartInfo = new ProcessStartInfo()
            {
                CreateNoWindow = true,
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = "netsh",
                Arguments = arguments,
                Verb = "runas"
            };
            process.Start();
            // Blocks the caller until netsh exits, so the command has finished when the method
            // returns.
            process.WaitForExit();
        }
    }
}
