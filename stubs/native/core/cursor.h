// Stands in for the enumerations and cursors the native libraries hand out (object and feature
// cursors, symbol and layer enumerations, graphic-object cursors): a list of objects read in order.
// The interfaces it answers are given when it is made, so every library's Next/Reset exports that
// read a list serve it (As<Cursor>).
#pragma once
#include "core.h"

class Cursor : public Object
{
public:
	explicit Cursor(const char* ifaces) : m_ifaces(ifaces) {}
	const char* Interfaces() const override { return m_ifaces; }
	const char* ClassName() const override { return "Cursor"; }
	std::vector<Ref<Object>> items;
	size_t next = 0;
	// The next object (+1 reference); null and S_FALSE past the end.
	HRESULT Next(void** pp)
	{
		if (!pp)
			return E_POINTER;
		*pp = nullptr;
		if (next >= items.size())
			return S_FALSE;
		return OutObject(pp, items[next++].get());
	}
	HRESULT Reset()
	{
		next = 0;
		return S_OK;
	}

private:
	const char* m_ifaces;
};
