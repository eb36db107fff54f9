// Stands in for the DataSources library's fields (plain, auto-value, colour and symbol fields), field
// sets, domains (list, numeric, date-time, content, symbol) with their validation, the geometry
// definition and the spatial query filter.
#include "datasources.h"
#include <cmath>
#include <ctime>

// ---- persistence helpers

void PutObjectSafe(Stream& s, const Object* o)
{
	Ref<Stream> t = Ref<Stream>::Adopt(new Stream());
	if (!o || t->PutObject(o) != S_OK)
	{
		s.PutObject(nullptr);
		return;
	}
	s.Write(t->data.data(), t->data.size());
}

void GetObjectSafe(Stream& s, Ref<Object>& o)
{
	size_t at = s.pos;
	if (s.GetObject(o) == S_OK)
		return;
	o = Ref<Object>();
	s.pos = at;
	ustring name;
	uint32_t len = 0;
	if (s.GetString(name) && !name.empty() && s.Get(len))
		s.pos = std::min(s.data.size(), s.pos + len);
}

// days from 1899-12-30 to the date, plus the time of day
static double OleDate(int y, int m, int d, int h, int mi, int sec)
{
	int a = (14 - m) / 12, yy = y + 4800 - a, mm = m + 12 * a - 3;
	long jdn = d + (153 * mm + 2) / 5 + 365L * yy + yy / 4 - yy / 100 + yy / 400 - 32045;
	return (double)(jdn - 2415019) + (h * 3600 + mi * 60 + sec) / 86400.0;
}

double OleNow()
{
	time_t t = time(nullptr);
	struct tm lt;
	localtime_r(&t, &lt);
	return OleDate(lt.tm_year + 1900, lt.tm_mon + 1, lt.tm_mday, lt.tm_hour, lt.tm_min, lt.tm_sec);
}

// a date's text as a VARIANT conversion reads it: month/day/year, year-month-day or
// day.month.year, then an optional time h:mm[:ss] with AM/PM; false when it is no valid date
static bool DateFromText(const std::string& u, double& d)
{
	int a, b, c, h = 0, mi = 0, sec = 0, n = 0, y, m, day;
	const char* p = u.c_str();
	if (sscanf(p, " %d-%d-%d%n", &a, &b, &c, &n) == 3)
		y = a, m = b, day = c;
	else if (sscanf(p, " %d/%d/%d%n", &a, &b, &c, &n) == 3)
		m = a, day = b, y = c;
	else if (sscanf(p, " %d.%d.%d%n", &a, &b, &c, &n) == 3)
		day = a, m = b, y = c;
	else
		return false;
	p += n;
	if (*p == 'T')
		p++;
	if (sscanf(p, " %d:%d%n", &h, &mi, &(n = 0)) == 2)
	{
		p += n;
		if (sscanf(p, ":%d%n", &sec, &(n = 0)) == 1)
			p += n;
		while (*p == ' ')
			p++;
		bool pm = (p[0] == 'P' || p[0] == 'p') && (p[1] == 'M' || p[1] == 'm');
		if (pm || ((p[0] == 'A' || p[0] == 'a') && (p[1] == 'M' || p[1] == 'm')))
		{
			if (h < 1 || h > 12)
				return false;
			h = h % 12 + (pm ? 12 : 0);
			p += 2;
		}
	}
	while (*p == ' ')
		p++;
	static const int days[] = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	if (*p || m < 1 || m > 12 || day < 1 || day > days[m - 1] || (m == 2 && day == 29 && (y % 4 || (y % 100 == 0 && y % 400)))
		|| h < 0 || h > 23 || mi < 0 || mi > 59 || sec < 0 || sec > 59)
		return false;
	d = OleDate(y, m, day, h, mi, sec);
	return true;
}

bool Coerce(const Value& in, int fieldType, Value& out)
{
	out = Value();
	if (in.IsNull())
		return true;
	bool text = in.vt == VT_BSTR;
	double d = in.AsDouble();
	// a hyperlink or media field holds a text (a path or address), as a String field does
	if (text && fieldType != ftString && fieldType != ftBlob && fieldType != ftObject && fieldType != ftHyperLink && fieldType != ftMedia)
	{
		std::string u = ToUtf8(in.s);
		if (u.find_first_not_of(" \t") == std::string::npos)
			return true; // an empty text is no value
		char* end = nullptr;
		d = strtod(u.c_str(), &end);
		while (end && (*end == ' ' || *end == '\t'))
			end++;
		if ((!end || *end) && !(fieldType == ftDate && DateFromText(u, d)))
			return false;
	}
	switch (fieldType)
	{
	case ftShort:
		if (std::isnan(d) || d < -32768 || d > 32767)
			return false;
		out.vt = VT_I2, out.i = (int64_t)llround(d);
		return true;
	case ftInteger:
	case ftLong:
		if (std::isnan(d) || d < -2147483648.0 || d > 2147483647.0)
			return false;
		out.vt = VT_I4, out.i = (int64_t)llround(d);
		return true;
	case ftFloat:
		out.vt = VT_R4, out.d = (float)d;
		return true;
	case ftDouble:
		out.vt = VT_R8, out.d = d;
		return true;
	case ftDate:
		out.vt = VT_DATE, out.d = d;
		return true;
	default:
		if (text)
		{
			out = in;
			return true;
		}
		out.vt = VT_BSTR;
		if (in.vt == VT_R4 || in.vt == VT_R8 || in.vt == VT_DATE)
		{
			char b[64];
			snprintf(b, sizeof b, "%.15g", in.d);
			out.s = FromUtf8(b);
		}
		else
			out.s = FromUtf8(std::to_string(in.i));
		return true;
	}
}

// ---- domains

static bool SameValue(const Value& a, const Value& b)
{
	if (a.vt == VT_BSTR || b.vt == VT_BSTR)
	{
		if (a.vt == VT_BSTR && b.vt == VT_BSTR)
			return a.s == b.s;
		Value n;
		const Value& t = a.vt == VT_BSTR ? a : b;
		const Value& o = a.vt == VT_BSTR ? b : a;
		return Coerce(t, ftDouble, n) && !n.IsNull() && n.d == o.AsDouble();
	}
	return a.AsDouble() == b.AsDouble();
}

bool Domain::Validate(const Value& v) const
{
	if (v.IsNull())
		return true;
	switch (type)
	{
	case domList:
	{
		std::vector<ustring> parts;
		if (listType == 1 && v.vt == VT_BSTR)
		{
			size_t start = 0;
			for (size_t i = 0; i <= v.s.size(); i++)
			{
				if (i == v.s.size() || v.s[i] == u';')
				{
					parts.push_back(v.s.substr(start, i - start));
					start = i + 1;
				}
			}
		}
		if (parts.empty())
			return std::any_of(items.begin(), items.end(), [&](const auto& it) { return SameValue(it.first, v); });
		for (const ustring& p : parts)
		{
			Value pv;
			pv.vt = VT_BSTR, pv.s = p;
			if (!std::any_of(items.begin(), items.end(), [&](const auto& it) { return SameValue(it.first, pv); }))
				return false;
		}
		return true;
	}
	case domNumeric:
	{
		Value n;
		if (!Coerce(v, ftDouble, n))
			return false;
		if (n.IsNull())
			return true;
		if (!minValue.IsNull() && n.d < minValue.AsDouble())
			return false;
		if (!maxValue.IsNull() && n.d > maxValue.AsDouble())
			return false;
		double whole = std::fabs(std::trunc(n.d));
		if (digits > 0 && whole >= std::pow(10.0, digits))
			return false;
		if (decimals > 0)
		{
			double scaled = n.d * std::pow(10.0, decimals);
			if (std::fabs(scaled - std::round(scaled)) > 1e-6 * std::max(1.0, std::fabs(scaled)))
				return false;
		}
		return true;
	}
	case domDateTime:
	{
		double d = v.AsDouble();
		if (v.vt == VT_BSTR)
			return false;
		if (minDate != 0 && d < minDate)
			return false;
		if (maxDate != 0 && d > maxDate)
			return false;
		return true;
	}
	case domContent:
		return v.vt == VT_BSTR;
	case domSymbol:
		return v.AsDouble() >= 0 && v.AsDouble() < symbols.size();
	}
	return true;
}

HRESULT Domain::Save(Stream& s) const
{
	s.Put(id), s.Put(type), s.Put(dataType);
	s.PutString(name), s.PutString(description);
	s.Put(listType);
	s.Put((uint32_t)items.size());
	for (const auto& it : items)
		s.PutValue(it.first), s.PutString(it.second);
	s.PutValue(minValue), s.PutValue(maxValue);
	s.Put(digits), s.Put(decimals), s.Put(dateType), s.Put(minDate), s.Put(maxDate), s.Put(contentType);
	s.Put((uint32_t)symbols.size());
	for (const auto& o : symbols)
		PutObjectSafe(s, o.get());
	return S_OK;
}

HRESULT Domain::Load(Stream& s)
{
	uint32_t n = 0;
	if (!(s.Get(id) && s.Get(type) && s.Get(dataType) && s.GetString(name) && s.GetString(description) &&
			s.Get(listType) && s.Get(n)))
		return E_FAIL;
	items.clear();
	for (uint32_t i = 0; i < n; i++)
	{
		std::pair<Value, ustring> it;
		if (!s.GetValue(it.first) || !s.GetString(it.second))
			return E_FAIL;
		items.push_back(it);
	}
	if (!(s.GetValue(minValue) && s.GetValue(maxValue) && s.Get(digits) && s.Get(decimals) && s.Get(dateType) &&
			s.Get(minDate) && s.Get(maxDate) && s.Get(contentType) && s.Get(n)))
		return E_FAIL;
	symbols.clear();
	for (uint32_t i = 0; i < n; i++)
	{
		Ref<Object> o;
		GetObjectSafe(s, o);
		symbols.push_back(o);
	}
	return S_OK;
}

#define DOMAIN_CLASS(Cls, Name, iface, kind, dt) \
	class Cls : public Domain \
	{ \
	public: \
		OBJECT_CLASS(#Name, "IDomain " iface PERSIST_IFACES) \
		Cls() { type = kind; dataType = dt; } \
	}; \
	COCLASS(Name, Cls)

DOMAIN_CLASS(ListDomain, ListDomainClass, "IListDomain", domList, ftString)
DOMAIN_CLASS(NumericDomain, NumericDomainClass, "INumericDomain", domNumeric, ftDouble)
DOMAIN_CLASS(DateTimeDomain, DateTimeDomainClass, "IDateTimeDomain", domDateTime, ftDate)
DOMAIN_CLASS(ContentDomain, ContentDomainClass, "IContentDomain", domContent, ftString)
DOMAIN_CLASS(SymbolDomain, SymbolDomainClass, "ISymbolDomain", domSymbol, ftInteger)

#define DOM(T, d) \
	T* d = As<T>(ip); \
	if (!d) \
		return E_INVALIDARG;

EXPORT HRESULT IDomain_get_Id(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->id); }
EXPORT HRESULT IDomain_put_Id(void* ip, int32_t v) { DOM(Domain, d); d->id = v; return SchemaEdited(d); }
EXPORT HRESULT IDomain_get_Name(void* ip, BSTR* v) { DOM(Domain, d); return OutBstr(v, d->name); }
EXPORT HRESULT IDomain_put_Name(void* ip, const char16_t* v) { DOM(Domain, d); d->name = FromBstr(v); return SchemaEdited(d); }
EXPORT HRESULT IDomain_get_Description(void* ip, BSTR* v) { DOM(Domain, d); return OutBstr(v, d->description); }
EXPORT HRESULT IDomain_put_Description(void* ip, const char16_t* v) { DOM(Domain, d); d->description = FromBstr(v); return SchemaEdited(d); }
EXPORT HRESULT IDomain_get_Type(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->type); }
EXPORT HRESULT IDomain_put_Type(void* ip, int32_t v) { DOM(Domain, d); d->type = v; return SchemaEdited(d); }
EXPORT HRESULT IDomain_get_DataType(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->dataType); }
EXPORT HRESULT IDomain_put_DataType(void* ip, int32_t v) { DOM(Domain, d); d->dataType = v; return SchemaEdited(d); }

EXPORT HRESULT IDomain_Validate(void* ip, const VARIANT* v, BOOL* valid)
{
	DOM(Domain, d);
	return OutValue(valid, (BOOL)d->Validate(ReadVariant(v)));
}

EXPORT HRESULT IDomain_SupportsDataType(void* ip, int32_t type, BOOL* r)
{
	DOM(Domain, d);
	bool numeric = type <= ftDouble;
	bool ok = d->type == domList ? type <= ftString : d->type == domNumeric ? numeric
		: d->type == domDateTime ? type == ftDate : d->type == domContent ? type == ftString : numeric;
	return OutValue(r, (BOOL)ok);
}

EXPORT HRESULT IListDomain_get_NumItems(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, (int32_t)d->items.size()); }
EXPORT HRESULT IListDomain_get_Type(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->listType); }
EXPORT HRESULT IListDomain_put_Type(void* ip, int32_t v) { DOM(Domain, d); d->listType = v; return SchemaEdited(d); }

EXPORT HRESULT IListDomain_GetItem(void* ip, int32_t index, VARIANT* value, BSTR* alias)
{
	DOM(Domain, d);
	if (index < 0 || (size_t)index >= d->items.size())
		return E_INVALIDARG;
	WriteVariant(value, d->items[index].first);
	return OutBstr(alias, d->items[index].second);
}

EXPORT HRESULT IListDomain_AddItem(void* ip, const VARIANT* value, const char16_t* alias)
{
	DOM(Domain, d);
	d->items.emplace_back(ReadVariant(value), FromBstr(alias));
	return SchemaEdited(d);
}

EXPORT HRESULT IListDomain_DeleteItem(void* ip, int32_t index)
{
	DOM(Domain, d);
	if (index < 0 || (size_t)index >= d->items.size())
		return E_INVALIDARG;
	d->items.erase(d->items.begin() + index);
	return SchemaEdited(d);
}

EXPORT HRESULT INumericDomain_get_MinValue(void* ip, VARIANT* v) { DOM(Domain, d); WriteVariant(v, d->minValue); return S_OK; }
EXPORT HRESULT INumericDomain_put_MinValue(void* ip, const VARIANT* v) { DOM(Domain, d); d->minValue = ReadVariant(v); return SchemaEdited(d); }
EXPORT HRESULT INumericDomain_get_MaxValue(void* ip, VARIANT* v) { DOM(Domain, d); WriteVariant(v, d->maxValue); return S_OK; }
EXPORT HRESULT INumericDomain_put_MaxValue(void* ip, const VARIANT* v) { DOM(Domain, d); d->maxValue = ReadVariant(v); return SchemaEdited(d); }
EXPORT HRESULT INumericDomain_get_NumberOfDigits(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->digits); }
EXPORT HRESULT INumericDomain_put_NumberOfDigits(void* ip, int32_t v) { DOM(Domain, d); d->digits = v; return SchemaEdited(d); }
EXPORT HRESULT INumericDomain_get_NumberOfDecimals(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->decimals); }
EXPORT HRESULT INumericDomain_put_NumberOfDecimals(void* ip, int32_t v) { DOM(Domain, d); d->decimals = v; return SchemaEdited(d); }

EXPORT HRESULT IDateTimeDomain_get_MinValue(void* ip, double* v) { DOM(Domain, d); return OutValue(v, d->minDate); }
EXPORT HRESULT IDateTimeDomain_put_MinValue(void* ip, double v) { DOM(Domain, d); d->minDate = v; return SchemaEdited(d); }
EXPORT HRESULT IDateTimeDomain_get_MaxValue(void* ip, double* v) { DOM(Domain, d); return OutValue(v, d->maxDate); }
EXPORT HRESULT IDateTimeDomain_put_MaxValue(void* ip, double v) { DOM(Domain, d); d->maxDate = v; return SchemaEdited(d); }
EXPORT HRESULT IDateTimeDomain_get_Type(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->dateType); }
EXPORT HRESULT IDateTimeDomain_put_Type(void* ip, int32_t v) { DOM(Domain, d); d->dateType = v; return SchemaEdited(d); }

EXPORT HRESULT IContentDomain_get_Type(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, d->contentType); }
EXPORT HRESULT IContentDomain_put_Type(void* ip, int32_t v) { DOM(Domain, d); d->contentType = v; return SchemaEdited(d); }

EXPORT HRESULT ISymbolDomain_get_NumSymbols(void* ip, int32_t* v) { DOM(Domain, d); return OutValue(v, (int32_t)d->symbols.size()); }

EXPORT HRESULT ISymbolDomain_GetSymbol(void* ip, int32_t index, void** pp)
{
	DOM(Domain, d);
	if (index < 0 || (size_t)index >= d->symbols.size())
		return E_INVALIDARG;
	return OutObject(pp, d->symbols[index]);
}

EXPORT HRESULT ISymbolDomain_AddSymbol(void* ip, void* symbol)
{
	DOM(Domain, d);
	d->symbols.push_back(Ref<Object>(As<Object>(symbol)));
	return SchemaEdited(d);
}

EXPORT HRESULT ISymbolDomain_DeleteSymbol(void* ip, int32_t index)
{
	DOM(Domain, d);
	if (index < 0 || (size_t)index >= d->symbols.size())
		return E_INVALIDARG;
	d->symbols.erase(d->symbols.begin() + index);
	return SchemaEdited(d);
}

// ---- fields

HRESULT Field::Save(Stream& s) const
{
	s.PutString(name), s.PutString(alias);
	s.Put(type), s.Put(length);
	s.Put((uint8_t)required), s.Put((uint8_t)editable), s.Put((uint8_t)nullable), s.Put((uint8_t)heritable);
	s.PutValue(defaultValue);
	PutObjectSafe(s, unit.get());
	PutObjectSafe(s, domain.get());
	PutObjectSafe(s, color.get());
	PutObjectSafe(s, symbol.get());
	s.Put(autoType), s.Put(eventType), s.Put(startValue), s.Put(offsetType), s.Put(accuracyType);
	return S_OK;
}

HRESULT Field::Load(Stream& s)
{
	uint8_t b[4];
	if (!(s.GetString(name) && s.GetString(alias) && s.Get(type) && s.Get(length) && s.Get(b[0]) && s.Get(b[1]) &&
			s.Get(b[2]) && s.Get(b[3]) && s.GetValue(defaultValue)))
		return E_FAIL;
	required = b[0], editable = b[1], nullable = b[2], heritable = b[3];
	GetObjectSafe(s, unit);
	GetObjectSafe(s, domain);
	GetObjectSafe(s, color);
	GetObjectSafe(s, symbol);
	return s.Get(autoType) && s.Get(eventType) && s.Get(startValue) && s.Get(offsetType) && s.Get(accuracyType)
		? S_OK : E_FAIL;
}

#define FIELD_CLASS(Cls, Name, ifaces, init) \
	class Cls : public Field \
	{ \
	public: \
		OBJECT_CLASS(#Name, "IField IField2" ifaces PERSIST_IFACES) \
		Cls() { init; } \
	}; \
	COCLASS(Name, Cls)

FIELD_CLASS(PlainField, FieldClass, "", (void)0)
FIELD_CLASS(ColorField, ColorFieldClass, " IColorField", type = ftInteger)
FIELD_CLASS(SymbolField, SymbolFieldClass, " ISymbolField", type = ftInteger)
FIELD_CLASS(AutoAccuracyField, AutoAccuracyFieldClass, " IAutoField IAutoAccuracyField",
	(type = ftDouble, autoType = autoAccuracy, accuracyType = 2, editable = false, eventType = onGeometryChanged))
FIELD_CLASS(AutoShapeLengthField, AutoShapeLengthFieldClass, " IAutoField IAutoShapeLengthField",
	(type = ftDouble, autoType = autoShapeLength, editable = false, eventType = onGeometryChanged))
FIELD_CLASS(AutoShapeAreaField, AutoShapeAreaFieldClass, " IAutoField IAutoShapeAreaField",
	(type = ftDouble, autoType = autoShapeArea, editable = false, eventType = onGeometryChanged))
// A date field comes with its date/time domain, whose type the app sets for the date format.
FIELD_CLASS(AutoDateField, AutoDateFieldClass, " IAutoField IAutoDateField",
	(type = ftDate, autoType = autoDate, editable = false, eventType = onCreated, domain = Ref<Object>::Adopt(new DateTimeDomain())))
FIELD_CLASS(AutoNumberField, AutoNumberFieldClass, " IAutoField IAutoNumberField",
	(type = ftInteger, autoType = autoNumber, editable = false, eventType = onCreated))
FIELD_CLASS(AutoOffsetField, AutoOffsetFieldClass, " IAutoField IAutoOffsetField",
	(type = ftDouble, autoType = autoOffset, offsetType = 1, editable = false, eventType = onGeometryChanged))

#define FLD(f) \
	Field* f = As<Field>(ip); \
	if (!f) \
		return E_INVALIDARG;

EXPORT HRESULT IField_get_Name(void* ip, BSTR* v) { FLD(f); return OutBstr(v, f->name); }
EXPORT HRESULT IField_put_Name(void* ip, const char16_t* v) { FLD(f); f->name = FromBstr(v); return SchemaEdited(f); }
EXPORT HRESULT IField_get_AliasName(void* ip, BSTR* v) { FLD(f); return OutBstr(v, f->alias.empty() ? f->name : f->alias); }
EXPORT HRESULT IField_put_AliasName(void* ip, const char16_t* v) { FLD(f); f->alias = FromBstr(v); return SchemaEdited(f); }
EXPORT HRESULT IField_get_Type(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->type); }
EXPORT HRESULT IField_put_Type(void* ip, int32_t v) { FLD(f); f->type = v; return SchemaEdited(f); }
EXPORT HRESULT IField_get_Length(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->length); }
EXPORT HRESULT IField_put_Length(void* ip, int32_t v) { FLD(f); f->length = v; return SchemaEdited(f); }
EXPORT HRESULT IField_get_Unit(void* ip, void** pp) { FLD(f); return OutObject(pp, f->unit); }
EXPORT HRESULT IField_putref_Unit(void* ip, void* v) { FLD(f); f->unit = Ref<Object>(As<Object>(v)); return SchemaEdited(f); }
EXPORT HRESULT IField_get_Domain(void* ip, void** pp) { FLD(f); return OutObject(pp, f->domain); }
EXPORT HRESULT IField_putref_Domain(void* ip, void* v) { FLD(f); f->domain = Ref<Object>(As<Object>(v)); return SchemaEdited(f); }
EXPORT HRESULT IField_get_DefaultValue(void* ip, VARIANT* v) { FLD(f); WriteVariant(v, f->defaultValue); return S_OK; }
EXPORT HRESULT IField_put_DefaultValue(void* ip, const VARIANT* v) { FLD(f); f->defaultValue = ReadVariant(v); return SchemaEdited(f); }
EXPORT HRESULT IField_IsEditable(void* ip, BOOL* v) { FLD(f); return OutValue(v, (BOOL)f->editable); }
EXPORT HRESULT IField_put_Editable(void* ip, BOOL v) { FLD(f); f->editable = v; return SchemaEdited(f); }
EXPORT HRESULT IField_IsRequired(void* ip, BOOL* v) { FLD(f); return OutValue(v, (BOOL)f->required); }
EXPORT HRESULT IField_put_Required(void* ip, BOOL v) { FLD(f); f->required = v; return SchemaEdited(f); }
EXPORT HRESULT IField_IsNullable(void* ip, BOOL* v) { FLD(f); return OutValue(v, (BOOL)f->nullable); }
EXPORT HRESULT IField_put_Nullable(void* ip, BOOL v) { FLD(f); f->nullable = v; return SchemaEdited(f); }
EXPORT HRESULT IField_IsSystemField(void* ip, BOOL* v) { FLD(f); return OutValue(v, (BOOL)0); }
EXPORT HRESULT IField2_IsHeritable(void* ip, BOOL* v) { FLD(f); return OutValue(v, (BOOL)f->heritable); }
EXPORT HRESULT IField2_put_Heritable(void* ip, BOOL v) { FLD(f); f->heritable = v; return SchemaEdited(f); }

EXPORT HRESULT IColorField_get_Color(void* ip, void** pp) { FLD(f); return OutObject(pp, f->color); }
EXPORT HRESULT IColorField_putref_Color(void* ip, void* v) { FLD(f); f->color = Ref<Object>(As<Object>(v)); return SchemaEdited(f); }
EXPORT HRESULT ISymbolField_get_Symbol(void* ip, void** pp) { FLD(f); return OutObject(pp, f->symbol); }
EXPORT HRESULT ISymbolField_putref_Symbol(void* ip, void* v) { FLD(f); f->symbol = Ref<Object>(As<Object>(v)); return SchemaEdited(f); }

EXPORT HRESULT IAutoField_get_Type(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->autoType); }
EXPORT HRESULT IAutoField_get_EventType(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->eventType); }
EXPORT HRESULT IAutoDateField_put_EventType(void* ip, int32_t v) { FLD(f); f->eventType = v; return SchemaEdited(f); }
EXPORT HRESULT IAutoField_get_ValueBuilder(void* ip, void** pp) { FLD(f); return OutObject(pp, nullptr); }
EXPORT HRESULT IAutoValueBuilder_GetValue(void* ip, void* obj, VARIANT* v) { return E_NOTIMPL; }

EXPORT HRESULT IAutoField_SupportsDataType(void* ip, int32_t type, BOOL* r)
{
	FLD(f);
	bool ok = f->autoType == autoDate ? type == ftDate
		: f->autoType == autoNumber ? (type == ftShort || type == ftInteger || type == ftLong)
		: (type == ftFloat || type == ftDouble);
	return OutValue(r, (BOOL)ok);
}

EXPORT HRESULT IAutoField_CanBeUsedBy(void* ip, void* featureClass, BOOL* r)
{
	FLD(f);
	FeatureClass* fc = As<FeatureClass>(featureClass);
	bool ok = true;
	if (f->autoType == autoShapeArea)
		ok = fc && fc->geometryType == geomPolygon;
	else if (f->autoType == autoShapeLength)
		ok = fc && (fc->geometryType == geomPolyline || fc->geometryType == geomPolygon);
	return OutValue(r, (BOOL)ok);
}

EXPORT HRESULT IAutoNumberField_get_StartValue(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->startValue); }
EXPORT HRESULT IAutoNumberField_put_StartValue(void* ip, int32_t v) { FLD(f); f->startValue = v; return SchemaEdited(f); }
EXPORT HRESULT IAutoOffsetField_get_OffsetType(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->offsetType); }
EXPORT HRESULT IAutoOffsetField_put_OffsetType(void* ip, int32_t v) { FLD(f); f->offsetType = v; return SchemaEdited(f); }
EXPORT HRESULT IAutoAccuracyField_get_AccuracyType(void* ip, int32_t* v) { FLD(f); return OutValue(v, f->accuracyType); }
EXPORT HRESULT IAutoAccuracyField_put_AccuracyType(void* ip, int32_t v) { FLD(f); f->accuracyType = v; return SchemaEdited(f); }

// ---- field sets

int Fields::Find(const ustring& name, bool alias) const
{
	auto lower = [](ustring s) {
		for (auto& c : s)
			if (c < 128)
				c = (char16_t)tolower(c);
		return s;
	};
	ustring n = lower(name);
	for (size_t i = 0; i < list.size(); i++)
	{
		const Field* f = list[i].get();
		if (lower(alias ? (f->alias.empty() ? f->name : f->alias) : f->name) == n)
			return (int)i;
	}
	return -1;
}

HRESULT Fields::Save(Stream& s) const
{
	s.Put((uint32_t)list.size());
	for (const auto& f : list)
	{
		HRESULT hr = s.PutObject(f.get());
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

HRESULT Fields::Load(Stream& s)
{
	uint32_t n;
	if (!s.Get(n))
		return E_FAIL;
	list.clear();
	for (uint32_t i = 0; i < n; i++)
	{
		Ref<Field> f;
		HRESULT hr = s.GetObjectAs(f);
		if (hr != S_OK || !f)
			return E_FAIL;
		list.push_back(f);
	}
	return S_OK;
}

COCLASS(FieldsClass, Fields)

#define FLDS(f) \
	Fields* f = As<Fields>(ip); \
	if (!f) \
		return E_INVALIDARG;

EXPORT HRESULT IFields_get_NumFields(void* ip, int32_t* v) { FLDS(f); return OutValue(v, (int32_t)f->list.size()); }

EXPORT HRESULT IFields_GetField(void* ip, int32_t index, void** pp)
{
	FLDS(f);
	if (index < 0 || (size_t)index >= f->list.size())
		return E_INVALIDARG;
	return OutObject(pp, f->list[index]);
}

EXPORT HRESULT IFields_AddField(void* ip, void* field)
{
	FLDS(f);
	Field* fld = As<Field>(field);
	if (!fld)
		return E_INVALIDARG;
	f->list.push_back(Ref<Field>(fld));
	return S_OK;
}

EXPORT HRESULT IFields_RemoveField(void* ip, void* field)
{
	FLDS(f);
	for (size_t i = 0; i < f->list.size(); i++)
	{
		if (f->list[i].get() == As<Field>(field))
		{
			f->list.erase(f->list.begin() + i);
			return S_OK;
		}
	}
	return E_INVALIDARG;
}

EXPORT HRESULT IFields_RemoveAllFields(void* ip) { FLDS(f); f->list.clear(); return S_OK; }

EXPORT HRESULT IFields_GetFieldIndex(void* ip, const char16_t* name, int32_t* index)
{
	FLDS(f);
	return OutValue(index, (int32_t)f->Find(FromBstr(name), false));
}

EXPORT HRESULT IFields_FindFieldByName(void* ip, const char16_t* name, void** pp)
{
	FLDS(f);
	int i = f->Find(FromBstr(name), false);
	return OutObject(pp, i < 0 ? nullptr : f->list[i].get());
}

EXPORT HRESULT IFields_FindFieldByAlias(void* ip, const char16_t* name, void** pp)
{
	FLDS(f);
	int i = f->Find(FromBstr(name), true);
	return OutObject(pp, i < 0 ? nullptr : f->list[i].get());
}

// ---- geometry definition

HRESULT GeometryDefinition::Save(Stream& s) const
{
	s.Put(geometryType), s.Put((uint8_t)hasZ);
	PutObjectSafe(s, sr.get());
	return S_OK;
}

HRESULT GeometryDefinition::Load(Stream& s)
{
	uint8_t z;
	if (!s.Get(geometryType) || !s.Get(z))
		return E_FAIL;
	hasZ = z;
	GetObjectSafe(s, sr);
	return S_OK;
}

COCLASS(GeometryDefinitionClass, GeometryDefinition)

#define GDEF(g) \
	GeometryDefinition* g = As<GeometryDefinition>(ip); \
	if (!g) \
		return E_INVALIDARG;

EXPORT HRESULT IGeometryDefinition_get_GeometryType(void* ip, int32_t* v) { GDEF(g); return OutValue(v, g->geometryType); }
EXPORT HRESULT IGeometryDefinition_put_GeometryType(void* ip, int32_t v) { GDEF(g); g->geometryType = v; return S_OK; }
EXPORT HRESULT IGeometryDefinition_get_HasZ(void* ip, BOOL* v) { GDEF(g); return OutValue(v, (BOOL)g->hasZ); }
EXPORT HRESULT IGeometryDefinition_put_HasZ(void* ip, BOOL v) { GDEF(g); g->hasZ = v; return S_OK; }
EXPORT HRESULT IGeometryDefinition_get_SpatialReference(void* ip, void** pp) { GDEF(g); return OutObject(pp, g->sr); }
EXPORT HRESULT IGeometryDefinition_putref_SpatialReference(void* ip, void* v) { GDEF(g); g->sr = Ref<Object>(As<Object>(v)); return S_OK; }

// ---- query filter

HRESULT QueryFilter::Save(Stream& s) const
{
	s.PutString(where), s.Put(searchOrder), s.Put(relation);
	PutObjectSafe(s, geometry.get());
	return S_OK;
}

HRESULT QueryFilter::Load(Stream& s)
{
	if (!s.GetString(where) || !s.Get(searchOrder) || !s.Get(relation))
		return E_FAIL;
	GetObjectSafe(s, geometry);
	return S_OK;
}

COCLASS(SpatialQueryFilterClass, QueryFilter)

#define QF(q) \
	QueryFilter* q = As<QueryFilter>(ip); \
	if (!q) \
		return E_INVALIDARG;

EXPORT HRESULT IQueryFilter_get_WhereClause(void* ip, BSTR* v) { QF(q); return OutBstr(v, q->where); }
EXPORT HRESULT IQueryFilter_put_WhereClause(void* ip, const char16_t* v) { QF(q); q->where = FromBstr(v); return S_OK; }
EXPORT HRESULT ISpatialQueryFilter_get_Geometry(void* ip, void** pp) { QF(q); return OutObject(pp, q->geometry); }
EXPORT HRESULT ISpatialQueryFilter_putref_Geometry(void* ip, void* v) { QF(q); q->geometry = Ref<Object>(As<Object>(v)); return S_OK; }
EXPORT HRESULT ISpatialQueryFilter_get_SearchOrder(void* ip, int32_t* v) { QF(q); return OutValue(v, q->searchOrder); }
EXPORT HRESULT ISpatialQueryFilter_put_SearchOrder(void* ip, int32_t v) { QF(q); q->searchOrder = v; return S_OK; }
EXPORT HRESULT ISpatialQueryFilter_get_SpatialRelation(void* ip, int32_t* v) { QF(q); return OutValue(v, q->relation); }
EXPORT HRESULT ISpatialQueryFilter_put_SpatialRelation(void* ip, int32_t v) { QF(q); q->relation = v; return S_OK; }
