namespace AlvoLin.Utils
{
    /// <summary>
    /// The OLE picture types a PICTDESC can describe.
    /// </summary>
    internal class PICTypes
    {
        /// <summary>
        /// The picture wraps a bitmap handle (HBITMAP).
        /// </summary>
        internal const int PICTYPE_BITMAP = 1;
    }
}
