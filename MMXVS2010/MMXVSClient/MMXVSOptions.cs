namespace MMXVSClient
{
    using System.IO;

    /// <summary>
    /// The MMXVS options.
    /// </summary>
    internal class MMXVSOptions
    {
        /// <summary>
        /// The main menu caption member.
        /// </summary>
        internal string mainMenuCaption;

        private static MMXVSOptions instance;

        private System.EventHandler onChangeHandler;

        /// <summary>
        /// It Initializes a new instance of the <see cref="MMXVSOptions"/> class.
        /// </summary>
        internal MMXVSOptions()
        {
            // The ampersand marks X as the menu access key and is not shown in the caption.
            this.mainMenuCaption = "MM&X";
        }

        /// <summary>
        /// Change the options objects.
        /// </summary>
        protected void Change()
        {
            // With no subscribers nothing happens. Handlers receive null event args and must not
            // dereference them.
            if (this.onChangeHandler != null)
            {
                this.onChangeHandler(this, null);
            }
        }

        /// <summary>
        /// Get the current instance.
        /// </summary>
        /// <returns>The singleton instance.</returns>
        internal static MMXVSOptions Instance()
        {
            // The single instance is created on first call, and the check takes no lock.
            if (instance == null)
            {
                instance = new MMXVSOptions();
            }
            return instance;
        }

        /// <summary>
        /// Load data from a string.
        /// </summary>
        /// <param name="Data">The string data.</param>
        internal void SetData(string Data)
        {
            // A null Data makes StringReader throw ArgumentNullException.
            StringReader data = new StringReader(Data);
            string line;
            while ((line = data.ReadLine()) != null)
            {
                // Only the first '=' splits, so "MainMenuCaption=a=b" sets "a=b". Keys are matched
                // case-sensitively with no trimming, and unknown keys are skipped.
                string[] keyValues = line.Split("=".ToCharArray(), 2);
                if ((keyValues != null) && (keyValues.Length > 0))
                {
                    switch (keyValues[0])
                    {
                        case "MainMenuCaption":
                            // A line with no '=' yields a single element and leaves the caption
                            // unchanged.
                            if (keyValues.Length > 1)
                            {
                                // Assigning through the property means OnChange fires only when
                                // the caption actually differs.
                                MainMenuCaption = keyValues[1];
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the main menu caption value.
        /// </summary>
        /// <value>The main menu caption.</value>
        internal string MainMenuCaption
        {
            get
            {
                return this.mainMenuCaption;
            }

            set
            {
                // Assigning the current value again raises no change notice.
                if (this.mainMenuCaption != value)
                {
                    this.mainMenuCaption = value;
                    this.Change();
                }
            }
        }

        /// <summary>
        /// Occurs when the options object changes.
        /// </summary>
        internal event System.EventHandler OnChange
        {
            // Synchronized locks the instance during add and remove. Change reads the handler
            // field without that lock.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.onChangeHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.onChangeHandler -= value;
            }
        }
    }
}
