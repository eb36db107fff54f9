// Stands in for the shared runtime of the native libraries: their COM-like object model (reference
// counted objects, QueryInterface by the C# wrappers' [Guid]s, the class registry behind the
// XxxClass_CreateInstance exports), BSTR and VARIANT as .NET marshals them on Linux, and the memory
// stream that persistence and cloning run through.
#pragma once
#include <atomic>
#include <cstdint>
#include <cstring>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

typedef int32_t HRESULT;
typedef int32_t BOOL; // the 4-byte Win32 BOOL that .NET marshals a bool as
typedef char16_t* BSTR;

constexpr HRESULT S_OK = 0;
constexpr HRESULT S_FALSE = 1;
constexpr HRESULT E_NOTIMPL = (HRESULT)0x80004001;
constexpr HRESULT E_NOINTERFACE = (HRESULT)0x80004002;
constexpr HRESULT E_POINTER = (HRESULT)0x80004003;
constexpr HRESULT E_FAIL = (HRESULT)0x80004005;
constexpr HRESULT E_INVALIDARG = (HRESULT)0x80070057;

struct GUID
{
	uint32_t Data1;
	uint16_t Data2, Data3;
	uint8_t Data4[8];
};
inline bool operator==(const GUID& a, const GUID& b) { return memcmp(&a, &b, sizeof a) == 0; }

class Stream;

// Every object: one pointer serves all its interfaces. Interfaces() names them (and the class) with
// spaces between; the C# wrapper names without a leading "_".
class Object
{
public:
	Object() : m_refs(1) {}
	virtual ~Object() {}
	long AddRef() { return ++m_refs; }
	long Release()
	{
		long n = --m_refs;
		if (n == 0)
			delete this;
		return n;
	}
	virtual const char* Interfaces() const = 0;
	virtual const char* ClassName() const = 0;
	bool Supports(const char* name) const;
	// Persistence: the blob format is the stand-in's own, and must round-trip.
	virtual HRESULT Save(Stream& s) const { return E_NOTIMPL; }
	virtual HRESULT Load(Stream& s) { return E_NOTIMPL; }
	// By default: a new object of the same class loaded from this one's saved blob.
	virtual Object* Clone() const;
	virtual HRESULT Assign(const Object& other);
	virtual bool IsEqual(const Object& other) const;

private:
	std::atomic<long> m_refs;
};

// Names a class and its interfaces inside a class body.
#define OBJECT_CLASS(cls, ifaces) \
	const char* ClassName() const override { return cls; } \
	const char* Interfaces() const override { return ifaces " " cls; }
// The interfaces of every object that persists and clones.
#define PERSIST_IFACES " IClone IPersist IPersistStream"

// Holds one reference.
template <class T> class Ref
{
public:
	Ref() : p(nullptr) {}
	Ref(T* q) : p(q) { if (p) p->AddRef(); }
	Ref(const Ref& o) : p(o.p) { if (p) p->AddRef(); }
	Ref(Ref&& o) : p(o.p) { o.p = nullptr; }
	template <class U> Ref(const Ref<U>& o) : p(o.get()) { if (p) p->AddRef(); }
	~Ref() { if (p) p->Release(); }
	static Ref Adopt(T* q) { Ref r; r.p = q; return r; }
	Ref& operator=(Ref o) { std::swap(p, o.p); return *this; }
	T* operator->() const { return p; }
	T& operator*() const { return *p; }
	T* get() const { return p; }
	explicit operator bool() const { return p != nullptr; }
	T* Detach() { T* q = p; p = nullptr; return q; }

private:
	T* p;
};

// The object behind an interface pointer, if it is a T.
template <class T> inline T* As(const void* ip)
{
	return ip ? dynamic_cast<T*>(static_cast<Object*>(const_cast<void*>(ip))) : nullptr;
}

// An interface pointer out to the caller: +1 reference for it; null is "no value".
inline HRESULT OutObject(void** pp, Object* o)
{
	if (!pp)
		return E_POINTER;
	if (o)
		o->AddRef();
	*pp = o;
	return S_OK;
}
template <class T> inline HRESULT OutObject(void** pp, const Ref<T>& o) { return OutObject(pp, (Object*)o.get()); }
// A new object (holding its creation reference) out to the caller.
inline HRESULT OutNew(void** pp, Object* o)
{
	if (!pp)
	{
		if (o)
			o->Release();
		return E_POINTER;
	}
	*pp = o;
	return S_OK;
}
template <class T> inline HRESULT OutValue(T* p, const T& v)
{
	if (!p)
		return E_POINTER;
	*p = v;
	return S_OK;
}

// Class registry: the CLSIDs are the C# coclass wrappers' [Guid]s.
typedef Object* (*Factory)();
struct ClassEntry
{
	ClassEntry(const char* name, Factory create);
	const char* name;
	Factory create;
	ClassEntry* next;
};
Object* CreateObject(const char* className);
bool ClassIdOf(const char* className, GUID* id);
const char* ClassNameOf(const GUID& id);
bool QuerySupports(const Object* o, const GUID& iid);

// A creatable class: registers it and exports Name_CreateInstance.
#define COCLASS(Name, Type) \
	static ClassEntry s_class_##Name(#Name, []() -> Object* { return new Type(); }); \
	EXPORT HRESULT Name##_CreateInstance(void** pp) { return OutNew(pp, new Type()); }

// A class that persists and clones but has no creating export in the C# code.
#define REGISTER_CLASS(Name, Type) \
	static ClassEntry s_class_##Name(#Name, []() -> Object* { return new Type(); });

// Strings: BSTR = UTF-16 text after a 4-byte byte length; .NET frees an out BSTR with free(p - 8).
typedef std::u16string ustring;
BSTR AllocBstr(const ustring& s);
void FreeBstr(BSTR b);
ustring FromBstr(const char16_t* b); // an in-BSTR: copied, never kept
inline HRESULT OutBstr(BSTR* pp, const ustring& s)
{
	if (!pp)
		return E_POINTER;
	*pp = AllocBstr(s);
	return S_OK;
}
std::string ToUtf8(const ustring& s);
ustring FromUtf8(const std::string& s);

// VARIANT as the C# ComVariant lays it out: 24 bytes, type at 0, value at 8.
enum VarType : uint16_t
{
	VT_EMPTY = 0, VT_NULL = 1, VT_I2 = 2, VT_I4 = 3, VT_R4 = 4, VT_R8 = 5, VT_DATE = 7, VT_BSTR = 8,
	VT_BOOL = 11, VT_UI1 = 17, VT_I8 = 20, VT_INT = 22
};
struct VARIANT
{
	uint16_t vt, r1, r2, r3;
	union
	{
		int64_t llVal;
		int32_t lVal;
		int16_t iVal;
		uint8_t bVal;
		float fltVal;
		double dblVal;
		int16_t boolVal;
		BSTR bstrVal;
		void* byref;
	};
	void* pad;
};
static_assert(sizeof(VARIANT) == 24, "VARIANT is 24 bytes");

// A value a VARIANT carries, held natively.
struct Value
{
	uint16_t vt = VT_EMPTY;
	int64_t i = 0; // I2, I4, I8, UI1, BOOL (0 / 1)
	double d = 0;  // R4, R8, DATE
	ustring s;     // BSTR
	bool IsNull() const { return vt == VT_EMPTY || vt == VT_NULL; }
	double AsDouble() const;
	bool operator==(const Value& o) const { return vt == o.vt && i == o.i && d == o.d && s == o.s; }
};
Value ReadVariant(const VARIANT* v);
void WriteVariant(VARIANT* v, const Value& val); // the caller owns the BSTR written

// The memory stream (StreamClass / IStream) and the reader/writer of the persistence blobs.
class Stream : public Object
{
public:
	OBJECT_CLASS("StreamClass", "IStream ISequentialStream")
	std::vector<uint8_t> data;
	size_t pos = 0;

	uint32_t Read(void* p, uint32_t cb);
	void Write(const void* p, size_t cb);
	Object* Clone() const override;

	template <class T> void Put(const T& v) { Write(&v, sizeof v); }
	template <class T> bool Get(T& v) { return Read(&v, sizeof v) == sizeof v; }
	void PutString(const ustring& s);
	bool GetString(ustring& s);
	void PutValue(const Value& v);
	bool GetValue(Value& v);
	// A nested object: its class name and its blob; null is allowed.
	HRESULT PutObject(const Object* o);
	HRESULT GetObject(Ref<Object>& o);
	template <class T> HRESULT GetObjectAs(Ref<T>& o)
	{
		Ref<Object> r;
		HRESULT hr = GetObject(r);
		if (hr != S_OK)
			return hr;
		o = Ref<T>(dynamic_cast<T*>(r.get()));
		return (r && !o) ? E_FAIL : S_OK;
	}
};
