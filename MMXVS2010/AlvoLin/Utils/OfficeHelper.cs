namespace AlvoLin.Utils
{
    using System;
    using System.Drawing;
    using Microsoft.VisualStudio.CommandBars;

    /// <summary>
    /// Builds the popups and buttons of the IDE's command bars.
    /// </summary>
    internal class OfficeHelper
    {
        /// <summary>
        /// Adds a popup to a command bar at the 1-based position.
        /// </summary>
        /// <param name="parent">The command bar.</param>
        /// <param name="caption">The popup caption.</param>
        /// <param name="image">Not shown: a popup has no picture.</param>
        /// <param name="position">The 1-based position among the bar's controls.</param>
        /// <param name="separator">If true, a separator goes before the popup.</param>
        /// <returns>The new popup.</returns>
        internal static CommandBarPopup CreateCommandBarPopup(CommandBar parent, string caption, Bitmap image, int position, bool separator)
        {
            return CreateCommandBarPopup(parent.Controls, caption, position, separator);
        }

        /// <summary>
        /// Adds a popup inside another popup at the 1-based position.
        /// </summary>
        internal static CommandBarPopup CreateCommandBarPopup(CommandBarPopup parent, string caption, Bitmap image, int position, bool separator)
        {
            return CreateCommandBarPopup(parent.Controls, caption, position, separator);
        }

        /// <summary>
        /// Adds a button to a command bar; a button with an image shows icon and caption.
        /// </summary>
        /// <param name="parent">The command bar.</param>
        /// <param name="caption">The button caption.</param>
        /// <param name="image">The icon, or null for a caption only.</param>
        /// <param name="position">The 1-based position among the bar's controls.</param>
        /// <param name="separator">If true, a separator goes before the button.</param>
        /// <param name="maskColor">The colour of the image that shows as transparent.</param>
        /// <returns>The new button.</returns>
        internal static CommandBarButton CreateCommandButtonIconAndCaption(CommandBar parent, string caption, Bitmap image, int position, bool separator, Color maskColor)
        {
            return CreateCommandButtonIconAndCaption(parent.Controls, caption, image, position, separator, maskColor);
        }

        /// <summary>
        /// Adds a button inside a popup; a button with an image shows icon and caption.
        /// </summary>
        internal static CommandBarButton CreateCommandButtonIconAndCaption(CommandBarPopup parent, string caption, Bitmap image, int position, bool separator, Color maskColor)
        {
            return CreateCommandButtonIconAndCaption(parent.Controls, caption, image, position, separator, maskColor);
        }

        private static CommandBarPopup CreateCommandBarPopup(CommandBarControls controls, string caption, int position, bool separator)
        {
            CommandBarPopup popup = (CommandBarPopup)controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, position, true);
            popup.Caption = caption;
            popup.BeginGroup = separator;
            return popup;
        }

        private static CommandBarButton CreateCommandButtonIconAndCaption(CommandBarControls controls, string caption, Bitmap image, int position, bool separator, Color maskColor)
        {
            CommandBarButton button = (CommandBarButton)controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, position, true);
            button.Caption = caption;
            button.BeginGroup = separator;
            if (image != null)
            {
                button.Style = MsoButtonStyle.msoButtonIconAndCaption;
                button.Picture = (stdole.StdPicture)ImageHelper.GetIPictureDispFromHandle(image.GetHbitmap());
                using (Bitmap mask = CreateMask(image, maskColor))
                {
                    button.Mask = (stdole.StdPicture)ImageHelper.GetIPictureDispFromHandle(mask.GetHbitmap());
                }
            }
            return button;
        }

        /// <summary>
        /// The mask is white where the image has the mask colour (transparent) and black elsewhere.
        /// </summary>
        private static Bitmap CreateMask(Bitmap image, Color maskColor)
        {
            Bitmap mask = new Bitmap(image.Width, image.Height);
            int maskRgb = maskColor.ToArgb() & 0xFFFFFF;
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    bool transparent = (image.GetPixel(x, y).ToArgb() & 0xFFFFFF) == maskRgb;
                    mask.SetPixel(x, y, transparent ? Color.White : Color.Black);
                }
            }
            return mask;
        }
    }
}
