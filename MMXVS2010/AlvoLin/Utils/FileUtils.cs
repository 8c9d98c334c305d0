namespace AlvoLin.Utils
{
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The file utils class
    /// </summary>
    internal class FileUtils
    {
        /// <summary>
        /// Get the Module file Path (the dll)
        /// </summary>
        /// <returns>
        /// The module path.
        /// </returns>
        public static string GetModulePath()
        {
            // Only the directory part is kept, so the result names the folder that holds the
            // loaded assembly.
            return Path.GetDirectoryName(FileUtils.GetModuleName());
        }

        /// <summary>
        /// Gets the module Name (with Full path ) from the dll
        /// </summary>
        /// <returns>The module path.</returns>
        public static string GetModuleName()
        {
            // Full path, file name included, of the assembly that contains this code, not of the
            // host process.
            return Assembly.GetExecutingAssembly().Location;
        }

        /// <summary>
        /// The complete path.
        /// </summary>
        /// <param name="Path">
        /// The to complete.
        /// </param>
        /// <returns>
        /// The complete path.
        /// </returns>
        public static string CompletePath(string Path)
        {
            return "";
        }
    }
}
