// Stands in for the Atl library: IUnknown (QueryInterface/AddRef/Release for the C# ComObjectRoot),
// the in-memory stream StreamClass (ISequentialStream/IStream), and IClone, IPersist and
// IPersistStream dispatched on the virtuals of any library's object.
#include "core.h"

EXPORT HRESULT IUnknown_QueryInterface(void* ip, const GUID* iid, void** pp)
{
	if (!pp)
		return E_POINTER;
	*pp = nullptr;
	Object* o = static_cast<Object*>(ip);
	if (!o || !iid)
		return E_INVALIDARG;
	if (!QuerySupports(o, *iid))
		return E_NOINTERFACE;
	o->AddRef();
	*pp = o;
	return S_OK;
}

EXPORT int IUnknown_AddRef(void* ip)
{
	return ip ? (int)static_cast<Object*>(ip)->AddRef() : 0;
}

EXPORT int IUnknown_Release(void* ip)
{
	return ip ? (int)static_cast<Object*>(ip)->Release() : 0;
}

COCLASS(StreamClass, Stream)

EXPORT HRESULT ISequentialStream_Read(void* ip, void* buf, uint32_t cb, uint32_t* read)
{
	Stream* s = As<Stream>(ip);
	if (!s || (!buf && cb))
		return E_INVALIDARG;
	uint32_t n = s->Read(buf, cb);
	if (read)
		*read = n;
	return n == cb ? S_OK : S_FALSE;
}

EXPORT HRESULT ISequentialStream_Write(void* ip, const void* buf, uint32_t cb, uint32_t* written)
{
	Stream* s = As<Stream>(ip);
	if (!s || (!buf && cb))
		return E_INVALIDARG;
	s->Write(buf, cb);
	if (written)
		*written = cb;
	return S_OK;
}

EXPORT HRESULT IStream_Seek(void* ip, int64_t move, int32_t origin, uint64_t* newPos)
{
	Stream* s = As<Stream>(ip);
	if (!s)
		return E_INVALIDARG;
	int64_t base = origin == 0 ? 0 : origin == 1 ? (int64_t)s->pos : origin == 2 ? (int64_t)s->data.size() : -1;
	if (base < 0 || base + move < 0)
		return E_INVALIDARG;
	s->pos = (size_t)(base + move);
	if (newPos)
		*newPos = s->pos;
	return S_OK;
}

EXPORT HRESULT IStream_SetSize(void* ip, uint64_t size)
{
	Stream* s = As<Stream>(ip);
	if (!s)
		return E_INVALIDARG;
	s->data.resize((size_t)size);
	return S_OK;
}

EXPORT HRESULT IStream_CopyTo(void* ip, void* to, uint64_t cb, uint64_t* read, uint64_t* written)
{
	Stream* s = As<Stream>(ip);
	Stream* t = As<Stream>(to);
	if (!s || !t)
		return E_INVALIDARG;
	size_t n = s->pos < s->data.size() ? std::min<uint64_t>(cb, s->data.size() - s->pos) : 0;
	t->Write(s->data.data() + s->pos, n);
	s->pos += n;
	if (read)
		*read = n;
	if (written)
		*written = n;
	return S_OK;
}

EXPORT HRESULT IStream_Commit(void* ip, int32_t flags)
{
	return As<Stream>(ip) ? S_OK : E_INVALIDARG;
}

EXPORT HRESULT IStream_Revert(void* ip)
{
	return E_NOTIMPL;
}

EXPORT HRESULT IStream_LockRegion(void* ip, uint64_t offset, uint64_t cb, int32_t type)
{
	return E_NOTIMPL;
}

EXPORT HRESULT IStream_UnlockRegion(void* ip, uint64_t offset, uint64_t cb, int32_t type)
{
	return E_NOTIMPL;
}

EXPORT HRESULT IStream_Stat(void* ip)
{
	return E_NOTIMPL;
}

EXPORT HRESULT IStream_Clone(void* ip, void** pp)
{
	Stream* s = As<Stream>(ip);
	if (!s)
		return E_INVALIDARG;
	return OutNew(pp, s->Clone());
}

EXPORT HRESULT IClone_Clone(void* ip, void** pp)
{
	Object* o = As<Object>(ip);
	if (!o)
		return E_INVALIDARG;
	Object* c = o->Clone();
	if (!c)
		return E_NOTIMPL;
	return OutNew(pp, c);
}

EXPORT HRESULT IClone_Assign(void* ip, void* other)
{
	Object* o = As<Object>(ip);
	Object* p = As<Object>(other);
	if (!o || !p)
		return E_INVALIDARG;
	return o == p ? S_OK : o->Assign(*p);
}

EXPORT HRESULT IClone_IsEqual(void* ip, void* other, BOOL* equal)
{
	Object* o = As<Object>(ip);
	Object* p = As<Object>(other);
	if (!o || !equal)
		return E_INVALIDARG;
	*equal = p && o->IsEqual(*p);
	return S_OK;
}

EXPORT HRESULT IPersist_GetClassID(void* ip, GUID* id)
{
	Object* o = As<Object>(ip);
	if (!o || !id)
		return E_INVALIDARG;
	return ClassIdOf(o->ClassName(), id) ? S_OK : E_FAIL;
}

// Nothing tracks changes, so every object reads as dirty (and is saved).
EXPORT HRESULT IPersistStream_IsDirty(void* ip)
{
	return As<Object>(ip) ? S_OK : E_INVALIDARG;
}

EXPORT HRESULT IPersistStream_Save(void* ip, void* stm, BOOL clearDirty)
{
	Object* o = As<Object>(ip);
	Stream* s = As<Stream>(stm);
	if (!o || !s)
		return E_INVALIDARG;
	return o->Save(*s);
}

EXPORT HRESULT IPersistStream_Load(void* ip, void* stm)
{
	Object* o = As<Object>(ip);
	Stream* s = As<Stream>(stm);
	if (!o || !s)
		return E_INVALIDARG;
	return o->Load(*s);
}

EXPORT HRESULT IPersistStream_GetSizeMax(void* ip, uint64_t* size)
{
	Object* o = As<Object>(ip);
	if (!o || !size)
		return E_INVALIDARG;
	Ref<Stream> s = Ref<Stream>::Adopt(new Stream());
	HRESULT hr = o->Save(*s);
	if (hr == S_OK)
		*size = s->data.size();
	return hr;
}
