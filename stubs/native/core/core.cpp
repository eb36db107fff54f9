// Stands in for the shared runtime of the native libraries: the object model (interface table,
// class registry, default clone/assign/compare through persistence), BSTR and VARIANT helpers and the
// memory stream's reading and writing.
#include "core.h"
#include <cstdlib>

namespace
{
struct InterfaceEntry
{
	GUID iid;
	const char* name;
};
// Every [Guid] of the C# wrapper types (tools/guids.py writes it from the tree).
const InterfaceEntry s_interfaces[] = {
#include "guids.inc"
};
const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46}};

ClassEntry*& ClassList()
{
	static ClassEntry* head = nullptr;
	return head;
}
}

bool Object::Supports(const char* name) const
{
	const char* list = Interfaces();
	size_t n = strlen(name);
	for (const char* p = list; (p = strstr(p, name)) != nullptr; p += n)
	{
		if ((p == list || p[-1] == ' ') && (p[n] == ' ' || p[n] == 0))
			return true;
	}
	return false;
}

bool QuerySupports(const Object* o, const GUID& iid)
{
	if (iid == IID_IUnknown)
		return true;
	for (const InterfaceEntry& e : s_interfaces)
	{
		if (e.iid == iid && o->Supports(e.name))
			return true;
	}
	return false;
}

Object* Object::Clone() const
{
	Ref<Stream> s = Ref<Stream>::Adopt(new Stream());
	if (Save(*s) != S_OK)
		return nullptr;
	Object* c = CreateObject(ClassName());
	if (!c)
		return nullptr;
	s->pos = 0;
	if (c->Load(*s) != S_OK)
	{
		c->Release();
		return nullptr;
	}
	return c;
}

HRESULT Object::Assign(const Object& other)
{
	if (strcmp(ClassName(), other.ClassName()) != 0)
		return E_INVALIDARG;
	Ref<Stream> s = Ref<Stream>::Adopt(new Stream());
	HRESULT hr = other.Save(*s);
	if (hr != S_OK)
		return hr;
	s->pos = 0;
	return Load(*s);
}

bool Object::IsEqual(const Object& other) const
{
	if (&other == this)
		return true;
	if (strcmp(ClassName(), other.ClassName()) != 0)
		return false;
	Ref<Stream> a = Ref<Stream>::Adopt(new Stream()), b = Ref<Stream>::Adopt(new Stream());
	return Save(*a) == S_OK && other.Save(*b) == S_OK && a->data == b->data;
}

ClassEntry::ClassEntry(const char* name, Factory create) : name(name), create(create), next(ClassList())
{
	ClassList() = this;
}

Object* CreateObject(const char* className)
{
	for (ClassEntry* e = ClassList(); e; e = e->next)
	{
		if (strcmp(e->name, className) == 0)
			return e->create();
	}
	return nullptr;
}

bool ClassIdOf(const char* className, GUID* id)
{
	for (const InterfaceEntry& e : s_interfaces)
	{
		if (strcmp(e.name, className) == 0)
		{
			*id = e.iid;
			return true;
		}
	}
	return false;
}

const char* ClassNameOf(const GUID& id)
{
	for (const InterfaceEntry& e : s_interfaces)
	{
		if (e.iid == id)
		{
			for (ClassEntry* c = ClassList(); c; c = c->next)
			{
				if (strcmp(c->name, e.name) == 0)
					return c->name;
			}
		}
	}
	return nullptr;
}

BSTR AllocBstr(const ustring& s)
{
	size_t bytes = s.size() * sizeof(char16_t);
	char* p = (char*)malloc(8 + bytes + sizeof(char16_t));
	uint32_t len = (uint32_t)bytes;
	memcpy(p + 4, &len, 4);
	memcpy(p + 8, s.data(), bytes);
	memset(p + 8 + bytes, 0, sizeof(char16_t));
	return (BSTR)(p + 8);
}

void FreeBstr(BSTR b)
{
	if (b)
		free((char*)b - 8);
}

ustring FromBstr(const char16_t* b)
{
	if (!b)
		return ustring();
	uint32_t bytes;
	memcpy(&bytes, (const char*)b - 4, 4);
	return ustring(b, bytes / sizeof(char16_t));
}

std::string ToUtf8(const ustring& s)
{
	std::string r;
	for (size_t i = 0; i < s.size(); i++)
	{
		uint32_t c = s[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < s.size())
			c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
		if (c < 0x80)
			r += (char)c;
		else if (c < 0x800)
			r += {(char)(0xC0 | c >> 6), (char)(0x80 | (c & 0x3F))};
		else if (c < 0x10000)
			r += {(char)(0xE0 | c >> 12), (char)(0x80 | ((c >> 6) & 0x3F)), (char)(0x80 | (c & 0x3F))};
		else
			r += {(char)(0xF0 | c >> 18), (char)(0x80 | ((c >> 12) & 0x3F)), (char)(0x80 | ((c >> 6) & 0x3F)), (char)(0x80 | (c & 0x3F))};
	}
	return r;
}

ustring FromUtf8(const std::string& s)
{
	ustring r;
	for (size_t i = 0; i < s.size();)
	{
		uint8_t b = s[i];
		uint32_t c;
		int n;
		if (b < 0x80)
			c = b, n = 0;
		else if (b >= 0xF0)
			c = b & 0x07, n = 3;
		else if (b >= 0xE0)
			c = b & 0x0F, n = 2;
		else
			c = b & 0x1F, n = 1;
		i++;
		for (; n > 0 && i < s.size(); n--, i++)
			c = (c << 6) | (s[i] & 0x3F);
		if (c >= 0x10000)
		{
			r += (char16_t)(0xD800 + ((c - 0x10000) >> 10));
			r += (char16_t)(0xDC00 + ((c - 0x10000) & 0x3FF));
		}
		else
			r += (char16_t)c;
	}
	return r;
}

double Value::AsDouble() const
{
	switch (vt)
	{
	case VT_R4:
	case VT_R8:
	case VT_DATE:
		return d;
	case VT_BSTR:
		return atof(ToUtf8(s).c_str());
	default:
		return (double)i;
	}
}

Value ReadVariant(const VARIANT* v)
{
	Value r;
	if (!v)
		return r;
	r.vt = v->vt;
	switch (v->vt)
	{
	case VT_I2: r.i = v->iVal; break;
	case VT_I4: case VT_INT: r.vt = VT_I4; r.i = v->lVal; break;
	case VT_I8: r.i = v->llVal; break;
	case VT_UI1: r.i = v->bVal; break;
	case VT_BOOL: r.i = v->boolVal != 0; break;
	case VT_R4: r.d = v->fltVal; break;
	case VT_R8: case VT_DATE: r.d = v->dblVal; break;
	case VT_BSTR: r.s = FromBstr(v->bstrVal); break;
	case VT_NULL: break;
	default: r.vt = VT_EMPTY; break;
	}
	return r;
}

void WriteVariant(VARIANT* v, const Value& val)
{
	if (!v)
		return;
	memset(v, 0, sizeof *v);
	v->vt = val.vt;
	switch (val.vt)
	{
	case VT_I2: v->iVal = (int16_t)val.i; break;
	case VT_I4: v->lVal = (int32_t)val.i; break;
	case VT_I8: v->llVal = val.i; break;
	case VT_UI1: v->bVal = (uint8_t)val.i; break;
	case VT_BOOL: v->boolVal = val.i ? -1 : 0; break;
	case VT_R4: v->fltVal = (float)val.d; break;
	case VT_R8: case VT_DATE: v->dblVal = val.d; break;
	case VT_BSTR: v->bstrVal = AllocBstr(val.s); break;
	default: break;
	}
}

uint32_t Stream::Read(void* p, uint32_t cb)
{
	size_t n = pos < data.size() ? std::min<size_t>(cb, data.size() - pos) : 0;
	if (n)
		memcpy(p, data.data() + pos, n);
	pos += n;
	return (uint32_t)n;
}

void Stream::Write(const void* p, size_t cb)
{
	if (pos + cb > data.size())
		data.resize(pos + cb);
	if (cb)
		memcpy(data.data() + pos, p, cb);
	pos += cb;
}

Object* Stream::Clone() const
{
	Stream* s = new Stream();
	s->data = data;
	s->pos = pos;
	return s;
}

void Stream::PutString(const ustring& s)
{
	Put((uint32_t)s.size());
	Write(s.data(), s.size() * sizeof(char16_t));
}

bool Stream::GetString(ustring& s)
{
	uint32_t n;
	if (!Get(n) || n > (data.size() - pos) / sizeof(char16_t))
		return false;
	s.resize(n);
	return Read(&s[0], n * sizeof(char16_t)) == n * sizeof(char16_t);
}

void Stream::PutValue(const Value& v)
{
	Put(v.vt);
	Put(v.i);
	Put(v.d);
	PutString(v.s);
}

bool Stream::GetValue(Value& v)
{
	return Get(v.vt) && Get(v.i) && Get(v.d) && GetString(v.s);
}

HRESULT Stream::PutObject(const Object* o)
{
	if (!o)
	{
		PutString(ustring());
		return S_OK;
	}
	PutString(FromUtf8(o->ClassName()));
	size_t at = pos;
	Put((uint32_t)0);
	HRESULT hr = o->Save(*this);
	if (hr != S_OK)
		return hr;
	uint32_t len = (uint32_t)(pos - at - 4);
	memcpy(data.data() + at, &len, 4);
	return S_OK;
}

HRESULT Stream::GetObject(Ref<Object>& o)
{
	o = Ref<Object>();
	ustring name;
	if (!GetString(name))
		return E_FAIL;
	if (name.empty())
		return S_OK;
	uint32_t len;
	if (!Get(len))
		return E_FAIL;
	size_t end = pos + len;
	Ref<Object> r = Ref<Object>::Adopt(CreateObject(ToUtf8(name).c_str()));
	if (!r)
		return E_FAIL;
	HRESULT hr = r->Load(*this);
	if (hr != S_OK)
		return hr;
	pos = end;
	o = r;
	return S_OK;
}
