namespace AlvoLin.Utils
{
    using System;
    using System.Reflection;

    /// <summary>
    /// The version resource.
    /// </summary>
    internal class VersionResource
    {
        private string FFileDescription;
        private string FFileName;
        private string FFileVersion;
        private System.Version FVersion;
        private static VersionResource FInstance;

        /// <summary>
        /// It Initializes a new instance of the <see cref="VersionResource"/> class.
        /// </summary>
        public VersionResource()
        {
            {
                Assembly thisAssembly = Assembly.GetExecutingAssembly();
                
                // Passing true also searches inherited attributes. The first
                // AssemblyDescriptionAttribute found wins, and if there is none FFileDescription
                // stays null.
                object[] atts = thisAssembly.GetCustomAttributes(true);
                foreach (object att in atts)
                {
                    if (att is AssemblyDescriptionAttribute)
                    {
                        this.FFileDescription = (att as AssemblyDescriptionAttribute).Description;
                        break;
                    }
                }
                // FullName is the assembly display name with version, culture and key token, not a
                // file path.
                this.FFileName = thisAssembly.FullName;
                this.FVersion = thisAssembly.GetName().Version;
                this.FFileVersion = String.Format("{0}.{1}.{2} build {3}",
                    this.FVersion.Major, this.FVersion.Minor, this.FVersion.Revision, this.FVersion.Build);
            }
        }

        /// <summary>
        /// Gets the this version resource.
        /// </summary>
        /// <value>This version resource.</value>
        public static VersionResource ThisVersionResource
        {
            get
            {
                // The instance is created on first read and returned unchanged afterwards. The
                // null check takes no lock.
                if (VersionResource.FInstance == null)
                {
                    VersionResource.FInstance = new VersionResource();
                }
                return FInstance;
            }
        }

        /// <summary>
        ///  Gets the file description.
        /// </summary>
        /// <value>The file description.</value>
        public string FileDescription
        {
            get
            {
                return FFileDescription;
            }
        }

        /// <summary>
        ///  Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }

        /// <summary>
        ///  Gets the file version.
        /// </summary>
        /// <value>The file version.</value>
        public string FileVersion
        {
            get
            {
                return FFileVersion;
            }
        }
    }
}
