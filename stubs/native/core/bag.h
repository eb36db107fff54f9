// Stands in for the property-bag objects of the native libraries (symbols, colours, graphic objects,
// layers and other plain holders): named numbers, strings and object references that persist and
// clone as one.
#pragma once
#include "core.h"
#include <map>

class Bag : public Object
{
public:
	std::map<std::string, double> nums;
	std::map<std::string, ustring> strs;
	std::map<std::string, Ref<Object>> refs;

	double Num(const std::string& k, double def = 0) const
	{
		auto it = nums.find(k);
		return it == nums.end() ? def : it->second;
	}
	ustring Str(const std::string& k) const
	{
		auto it = strs.find(k);
		return it == strs.end() ? ustring() : it->second;
	}
	Object* Obj(const std::string& k) const
	{
		auto it = refs.find(k);
		return it == refs.end() ? nullptr : it->second.get();
	}
	void SetObj(const std::string& k, Object* o) { refs[k] = Ref<Object>(o); }
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
	// A deep copy: the same values, each held object cloned (or shared when it cannot clone).
	Object* Clone() const override;
	HRESULT Assign(const Object& other) override;
};

// Accessors of a bag property, as exports.
#define BAG_NUM(Cls, Get, Put, T, key, def) \
	EXPORT HRESULT Get(void* ip, T* v) { Cls* b = As<Cls>(ip); return b ? OutValue(v, (T)b->Num(key, def)) : E_INVALIDARG; } \
	EXPORT HRESULT Put(void* ip, T v) { Cls* b = As<Cls>(ip); if (!b) return E_INVALIDARG; b->nums[key] = (double)v; return S_OK; }
#define BAG_STR(Cls, Get, Put, key) \
	EXPORT HRESULT Get(void* ip, BSTR* v) { Cls* b = As<Cls>(ip); return b ? OutBstr(v, b->Str(key)) : E_INVALIDARG; } \
	EXPORT HRESULT Put(void* ip, const char16_t* v) { Cls* b = As<Cls>(ip); if (!b) return E_INVALIDARG; b->strs[key] = FromBstr(v); return S_OK; }
#define BAG_REF(Cls, Get, Putref, key) \
	EXPORT HRESULT Get(void* ip, void** v) { Cls* b = As<Cls>(ip); return b ? OutObject(v, b->Obj(key)) : E_INVALIDARG; } \
	EXPORT HRESULT Putref(void* ip, void* v) { Cls* b = As<Cls>(ip); if (!b) return E_INVALIDARG; b->SetObj(key, As<Object>(v)); return S_OK; }
