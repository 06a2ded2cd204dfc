/*
 * Reports the executing assembly's four-part version string, such as 1.0.0.0.
 */
using System.Reflection;

namespace GarvoRo
{
    public class VersionHelper
    {
        public string GetServiceVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
