/* Stand-in for the COM runtime's class activation (ole32) and picture creation (olepro32), which
   Linux lacks. Both answers come from a managed callback that ComRuntime.cs registers; the object
   it hands back is queried for the interface the caller asked for, as COM does. */
#include <stdint.h>

#define CO_E_NOTINITIALIZED ((int32_t)0x800401F0)
#define REGDB_E_CLASSNOTREG ((int32_t)0x80040154)

typedef struct IUnknown IUnknown;
typedef struct {
	int32_t (*QueryInterface)(IUnknown *self, const void *riid, void **ppv);
	uint32_t (*AddRef)(IUnknown *self);
	uint32_t (*Release)(IUnknown *self);
} IUnknownVtbl;
struct IUnknown { IUnknownVtbl *lpVtbl; };

static IUnknown *(*create_object)(const void *clsid);
static IUnknown *(*create_picture)(const void *pictdesc);

void StubRegister(IUnknown *(*create)(const void *), IUnknown *(*picture)(const void *))
{
	create_object = create;
	create_picture = picture;
}

static int32_t hand_on(IUnknown *unknown, const void *riid, void **ppv)
{
	int32_t hr;
	if (!unknown)
		return REGDB_E_CLASSNOTREG;
	hr = unknown->lpVtbl->QueryInterface(unknown, riid, ppv);
	unknown->lpVtbl->Release(unknown);
	return hr;
}

int32_t CoCreateInstance(const void *clsid, void *outer, uint32_t context, const void *riid, void **ppv)
{
	*ppv = 0;
	return create_object ? hand_on(create_object(clsid), riid, ppv) : CO_E_NOTINITIALIZED;
}

int32_t OleCreatePictureIndirect(const void *pictdesc, const void *riid, int32_t own, void **ppv)
{
	*ppv = 0;
	return create_picture ? hand_on(create_picture(pictdesc), riid, ppv) : CO_E_NOTINITIALIZED;
}
