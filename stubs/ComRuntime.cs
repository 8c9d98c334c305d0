// Stand-in for the COM runtime (Windows' ole32 and olepro32): the managed half of ole32.c. A CLSID
// is answered with the stand-in class of this assembly that carries that [Guid]; a picture
// description with a StandInPicture.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Stubs
{
	public static class ComRuntime
	{
		private delegate IntPtr CreateCallback(ref Guid Clsid);
		private delegate IntPtr PictureCallback(IntPtr PictDesc);

		[DllImport("ole32.dll")]
		private static extern void StubRegister(CreateCallback Create, PictureCallback Picture);

		// Kept alive for as long as the native side may call them.
		private static CreateCallback create;
		private static PictureCallback picture;

		/// <summary>Every object created through CoCreateInstance, in order.</summary>
		public static readonly List<object> Objects = new List<object>();

		public static void Register()
		{
			if (create != null)
				return;
			create = Create;
			picture = Picture;
			StubRegister(create, picture);
		}

		private static IntPtr Create(ref Guid Clsid)
		{
			Guid clsid = Clsid;
			Type type = typeof(ComRuntime).Assembly.GetTypes().FirstOrDefault(t => !t.IsImport && !t.IsInterface
				&& Attribute.IsDefined(t, typeof(GuidAttribute)) && t.GUID == clsid);
			if (type == null)
				return IntPtr.Zero;
			object instance = Activator.CreateInstance(type);
			Objects.Add(instance);
			return Marshal.GetIUnknownForObject(instance);
		}

		private static IntPtr Picture(IntPtr PictDesc)
		{
			// PICTDESC: cbSizeofstruct, picType, then the handle on a pointer boundary.
			int type = Marshal.ReadInt32(PictDesc, 4);
			IntPtr handle = Marshal.ReadIntPtr(PictDesc, IntPtr.Size);
			return Marshal.GetIDispatchForObject(new StandInPicture(handle, (short)type));
		}
	}

	/// <summary>An OLE picture holding a bitmap handle.</summary>
	[ComVisible(true)]
	public class StandInPicture : stdole.IPictureDisp, stdole.StdPicture
	{
		public StandInPicture(IntPtr Handle, short Type)
		{
			this.Handle = unchecked((int)Handle.ToInt64());
			this.Type = Type;
		}

		public int Handle { get; private set; }
		public short Type { get; private set; }
		public int hPal { get; set; }
		public int Width { get { return 0; } }
		public int Height { get { return 0; } }

		public void Render(int hdc, int x, int y, int cx, int cy, int xSrc, int ySrc, int cxSrc, int cySrc, IntPtr prcWBounds)
		{
			throw new NotImplementedException("Render");
		}
	}
}
