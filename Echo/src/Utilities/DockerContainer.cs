/*
 * Reports running inside a container when the marker file at WelrolorPath.InConFilePath exists.
 */
using System.IO;

namespace Echo.Utilities
{
    public class DockerContainer
    {
        public static bool InContainer { 
            get { return File.Exists(WelrolorPath.InConFilePath); } 
        }
    }

}
