namespace MMXVSClient
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The menu action(base) class.
    /// </summary>
    internal class WELRETECAction
    {
        /// <summary>
        ///  Gets and sets the SHIFTCTRLALT key.
        /// </summary>
        internal string Binding;

        /// <summary>
        ///  Gets and sets the action caption, the default in the main window.
        /// </summary>
        internal string Caption;

        /// <summary>
        /// The command id the action sends (a BrilaVia.ExplorerCommand or a CommandHandler id).
        /// </summary>
        internal int Cmd;

        /// <summary>
        /// Gets and sets the action group.
        /// </summary>
        internal ActionGroup Group;

        /// <summary>
        ///  Gets and sets the action hint.
        /// </summary>
        internal string Hint;

        /// <summary>
        /// Gets and sets the bitmap.
        /// </summary>
        internal System.Drawing.Bitmap Image;

        /// <summary>
        /// True while no IDE command exists for the action yet.
        /// </summary>
        internal bool IsNew;

        /// <summary>
        /// Gets and sets the masc color of the image.
        /// </summary>
        internal System.Drawing.Color MaskColor;

        /// <summary>
        /// Gets and sets the WELRETEC action name, used to get the TMMXActionXX name.
        /// </summary>
        internal string Name;

        /// <summary>
        /// If true, then first insert a separator, and next the action.
        /// </summary>
        internal bool Separator;

        /// <summary>
        /// The command's current key bindings, joined by commas.
        /// </summary>
        internal string Tag;

        internal bool Wired;

        /// <summary>
        /// It Initializes a new instance of the <see cref="WELRETECAction" /> class.
        /// </summary>
        /// <param name="AName">The WELRETECAction name.</param>
        /// <param name="ACaption">The caption in the main menu.</param>
        /// <param name="AHint">The bitmap hint.</param>
        /// <param name="AImageName">The action image name.</param>
        /// <param name="ABinding">The SHIFTCTRLALT binding key.</param>
        /// <param name="ASeparator">Boolean value, if the insert a separator before the action.</param>
        /// <param name="AGroup">The action group.</param>
        /// <param name="ACmd">The send command integer.</param>
        internal WELRETECAction(string AName, string ACaption, string AHint, string AImageName, string ABinding, bool ASeparator, ActionGroup AGroup,
            int ACmd)
            : this (AName, ACaption, AHint, AImageName, ABinding, ASeparator, AGroup, System.Drawing.Color.Fuchsia, ACmd)
        {
        }

        /// <summary>
        /// It Initializes a new instance of the <see cref="WELRETECAction" /> class.
        /// </summary>
        /// <param name="AName">The WELRETECAction name.</param>
        /// <param name="ACaption">The caption in the main menu.</param>
        /// <param name="AHint">The bitmap hint.</param>
        /// <param name="AImageName">The action image name.</param>
        /// <param name="ABinding">The SHIFTCTRLALT binding key.</param>
        /// <param name="ASeparator">Boolean value, if the insert a separator before the action.</param>
        /// <param name="AGroup">The action group.</param>
        /// <param name="AMaskColor">The bitmap mask color.</param>
        /// <param name="ACmd">The send command integer.</param>
        internal WELRETECAction(string AName, string ACaption, string AHint, string AImageName, string ABinding, bool ASeparator, ActionGroup AGroup,
        System.Drawing.Color AMaskColor, int ACmd)
        {
            // Every constructor ends here. The shortest form supplies ActionGroup.Root, and the
            // next supplies Fuchsia as the mask colour.
            this.Name = AName;
            this.Caption = ACaption;
            this.Hint = AHint;
            // Only an empty hint falls back to the caption. A null hint stays null, because null
            // does not equal "".
            if (this.Hint == "")
            {
                this.Hint = this.Caption;
            }
            this.Cmd = ACmd;
            // Every new action starts unwired.
            this.Wired = false;
            this.Separator = ASeparator;
            this.Binding = ABinding;
            this.Group = AGroup;
            this.MaskColor = AMaskColor;
            // The image is read last, and an empty image name leaves Image null.
            this.ReadImage(AImageName);
        }

        /// <summary>
        ///  Make an WELRETECAction object, without Masc color.
        /// </summary>
        /// <param name="AName">The WELRETECAction name.</param>
        /// <param name="ACaption">The caption in the main menu.</param>
        /// <param name="AHint">The bitmap hint.</param>
        /// <param name="AImageName">The action image name.</param>
        /// <param name="ABinding">The SHIFTCTRLALT binding key.</param>
        /// <param name="ASeparator">Boolean value, if the insert a separator before the action.</param>
        /// <param name="ACmd">The send command integer.</param>
        internal WELRETECAction(string AName, string ACaption, string AHint, string AImageName, string ABinding,
            bool ASeparator, int ACmd)
            : this (AName, ACaption, AHint, AImageName, ABinding, ASeparator, ActionGroup.Root, ACmd)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Pascal.
        /// </summary>
        internal bool IsPascal
        {
            get
            {
                // Cmd values from 90 up to 4095 count as Pascal, so 90 gives true and 4096 gives
                // false.
                return (this.Cmd >= 90) && (this.Cmd < 4096);
            }
        }

        /// <summary>
        ///  Dispose of the image object.
        /// </summary>
        internal void DisposeImage()
        {
            if (this.Image != null)
            {
                this.Image.Dispose();
                // Clearing the field after Dispose makes repeated calls do nothing.
                this.Image = null;
            }
        }

        /// <summary>
        /// Read the image from the resource dll.
        /// </summary>
        /// <param name="imageName">The image name.</param>
        private void ReadImage(string imageName)
        {
            // Only "" skips the lookup. A null name concatenates as empty and searches for
            // "MMXVS2010..bmp".
            if (imageName == "")
            {
                return;
            }

            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            // Names are built as prefix, dot, image name and ".bmp", so "Open" looks up
            // "MMXVS2010.Open.bmp". Matching is case-sensitive.
            System.IO.Stream st = thisAssembly.GetManifestResourceStream("MMXVS2010." + imageName + ".bmp");
            // GetManifestResourceStream returns null when no resource has that name, and then
            // Image stays null.
            if (st != null)
            {
                // An image read from a stream needs that stream for its lifetime, so a copy is
                // kept and the stream can be closed.
                using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(st))
                    this.Image = new System.Drawing.Bitmap(streamImage);
                st.Close();
            }
        }
    }

}
