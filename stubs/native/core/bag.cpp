// Stands in for the property-bag objects of the native libraries: their persistence and cloning.
#include "bag.h"

HRESULT Bag::Save(Stream& s) const
{
	s.Put((uint32_t)nums.size());
	for (auto& kv : nums)
		s.PutString(FromUtf8(kv.first)), s.Put(kv.second);
	s.Put((uint32_t)strs.size());
	for (auto& kv : strs)
		s.PutString(FromUtf8(kv.first)), s.PutString(kv.second);
	s.Put((uint32_t)refs.size());
	for (auto& kv : refs)
	{
		s.PutString(FromUtf8(kv.first));
		HRESULT hr = s.PutObject(kv.second.get());
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

HRESULT Bag::Load(Stream& s)
{
	uint32_t n;
	ustring k;
	nums.clear(), strs.clear(), refs.clear();
	if (!s.Get(n))
		return E_FAIL;
	for (uint32_t i = 0; i < n; i++)
	{
		double v;
		if (!s.GetString(k) || !s.Get(v))
			return E_FAIL;
		nums[ToUtf8(k)] = v;
	}
	if (!s.Get(n))
		return E_FAIL;
	for (uint32_t i = 0; i < n; i++)
	{
		ustring v;
		if (!s.GetString(k) || !s.GetString(v))
			return E_FAIL;
		strs[ToUtf8(k)] = v;
	}
	if (!s.Get(n))
		return E_FAIL;
	for (uint32_t i = 0; i < n; i++)
	{
		Ref<Object> o;
		if (!s.GetString(k))
			return E_FAIL;
		HRESULT hr = s.GetObject(o);
		if (hr != S_OK)
			return hr;
		refs[ToUtf8(k)] = o;
	}
	return S_OK;
}

Object* Bag::Clone() const
{
	Bag* b = dynamic_cast<Bag*>(CreateObject(ClassName()));
	if (!b)
		return nullptr;
	b->Assign(*this);
	return b;
}

HRESULT Bag::Assign(const Object& other)
{
	const Bag* o = dynamic_cast<const Bag*>(&other);
	if (!o || strcmp(o->ClassName(), ClassName()) != 0)
		return E_INVALIDARG;
	nums = o->nums, strs = o->strs;
	refs.clear();
	for (auto& kv : o->refs)
	{
		Object* c = kv.second ? kv.second->Clone() : nullptr;
		refs[kv.first] = c ? Ref<Object>::Adopt(c) : kv.second;
	}
	return S_OK;
}
