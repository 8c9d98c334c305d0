using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlvoLin.Utils
{
	/// <summary>
	/// Win32 and OLE imports for loading bitmap resources and wrapping them as IDE pictures.
	/// </summary>
	internal class Win32APILibrary
	{
		//Load an external library
		[DllImport("kernel32.dll", EntryPoint="LoadLibrary")]
		internal static extern int LoadLibrary(string lpFileName);
			
		//Release an Windows library//		
		[DllImport("kernel32.dll", EntryPoint="FreeLibrary")]
		internal static extern int FreeLibrary(int libHandle);
				
		//Load an internal bitmap from a resource//
		[DllImport("user32.dll", EntryPoint="LoadBitmapA")]
		internal static extern int LoadBitmap(int hInstance, int lpBitmapName);

		// Create a Picture for an IDE
		[DllImport("olepro32.dll", EntryPoint="OleCreatePictureIndirect")]
		internal static extern int OleCreatePictureIndirect(ref PICTDESC pPictDesc, ref Guid riid,
  			int fOwn, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppvObj);

		//The PICTDESC structure is used by the function CreatePictureIndirect to
		//further define the type of image that is created, along with information
		//about the image.
		internal struct PICTDESC
		{
			//Length of structure
			internal int cbSizeofstruct;
        
			//Use one of the predefines
			internal int picType;
        
			//Handles
			internal IntPtr hbitmap;
			/// <summary>
			/// No palette is passed; the zero handle makes the picture use the default palette.
			/// </summary>
			internal IntPtr hpal;
			/// <summary>
			/// The unused field keeps the struct the size of the native PICTDESC union.
			/// </summary>
			internal int unused;
        
			//Constructor for Bitmaps
			internal PICTDESC(IntPtr hBitmap)
			{
				//Length of structure
				cbSizeofstruct=Marshal.SizeOf(typeof(PICTDESC));
				// Marshal.SizeOf gives the unmanaged size, which is the size the native call
				// checks.
				hbitmap=hBitmap;
				hpal=IntPtr.Zero;
				picType = PICTypes.PICTYPE_BITMAP;
				unused = 0;
			}   
		}
	}
}
