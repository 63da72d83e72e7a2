using System.Globalization;
using System.Resources;

namespace Doodle_Jump_PC.Properties
{
    /// <summary>
    /// The game's string resources (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Doodle_Jump_PC.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>The string of that name, or null when there is none.</summary>
        internal static string GetString(string name)
        {
            try
            {
                return resourceManager.GetString(name, CultureInfo.InvariantCulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
