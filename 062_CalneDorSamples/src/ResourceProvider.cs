namespace CalneDor.Samples
{
    using System;
    using System.Globalization;
    using System.IO;

    using global::CalneDor.Core;

    /// <summary>
    /// Resource provider class
    /// </summary>
    public static class ResourceProvider
    {
        /// <summary>
        /// Default output directory name.
        /// </summary>
        private const string DefaultOutputDirectory = "output";

        /// <summary>
        /// Default resources directory name.
        /// </summary>
        private const string DefaultResourcesDirectory = "resources";

        /// <summary>
        /// Output directory name.
        /// </summary>
        private static string outputDirectory = DefaultOutputDirectory;

        /// <summary>
        /// Resources directory name.
        /// </summary>
        private static string resourcesDirectory = "resources";

        /// <summary>
        /// Gets or sets the output directory.
        /// </summary>
        public static string OutputDirectory
        {
            get
            {
                return outputDirectory;
            }

            set
            {
                // The existence check comes first, so this setter never stores a path that was
                // missing when it was set.
                Checks.CheckDirectoryExists(value);

                // The trailing separator lets callers append file names directly, e.g. "out"
                // becomes "out\" on Windows.
                if (!value.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                {
                    value += Path.DirectorySeparatorChar;
                }

                outputDirectory = value;
            }
        }

        /// <summary>
        /// Gets or sets the resources directory.
        /// </summary>
        public static string ResourcesDirectory
        {
            get
            {
                return resourcesDirectory;
            }

            set
            {
                Checks.CheckDirectoryExists(value);

                if (!value.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                {
                    value += Path.DirectorySeparatorChar;
                }

                resourcesDirectory = value;
            }
        }

        /// <summary>
        /// Gets the output directory path.
        /// </summary>
        /// <returns>Directory path</returns>
        public static string GetOutputDirectory()
        {
            string directory = OutputDirectory;

            // create output directory
            if (!Directory.Exists(directory))
            {
                // Only reached when the folder is missing, so repeated calls reuse it. Its parent
                // folders are created as well.
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        /// <summary>
        /// Gets the resource URI.
        /// </summary>
        /// <param name="relativePath">Relative path.</param>
        /// <returns>Uri</returns>
        public static Uri GetUri(string relativePath)
        {
            string uriString = "file:///" + GetFullPath(relativePath).TrimStart(Path.DirectorySeparatorChar);

            return new Uri(uriString, UriKind.Absolute);
        }
        
        /// <summary>
        /// Gets the full path.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>Full path</returns>
        public static string GetFullPath(string relativePath)
        {
            // The name is checked before the folder is joined onto it.
            Checks.CheckString(relativePath);

            // A set ResourcesDirectory already ends with a separator, so this adds a second one;
            // Path.GetFullPath collapses the doubled separator. The field defaults to "resources"
            // with no separator, so relative names resolve against the process working directory.
            return Path.GetFullPath(ResourcesDirectory + Path.DirectorySeparatorChar + relativePath);
        }
    }
}
