// Stands in for the SpatialReferences library's catalogs: the predefined and saved coordinate systems
// (Coordinate Systems/CrdSys.xml, a tree of sets), the datum transformations
// (Datum Transformations/DatumTransformations.xml, with the default per pair of datums), the
// coordinate-system datasets it loads from a file, and the geoid and grid model folders.
//
// Where: the files the app unpacks from SpatialReferences.zip under
// <application data>/Alrinor Geosystems/Zeno/. The application data folder is ZENO_APPDATA when set;
// else the first folder holding "Alrinor Geosystems" under ZENO_DATA_ROOT (default ./zeno-data).
#include "sr.h"
#include <algorithm>
#include <cstdlib>
#include <functional>
#include <dirent.h>
#include <sys/stat.h>

namespace
{
bool IsDir(const std::string& p)
{
	struct stat st;
	return stat(p.c_str(), &st) == 0 && S_ISDIR(st.st_mode);
}

std::string FindAppData(const std::string& dir, int depth)
{
	if (IsDir(dir + "/Alrinor Geosystems"))
		return dir;
	if (depth == 0)
		return "";
	DIR* d = opendir(dir.c_str());
	if (!d)
		return "";
	std::string found;
	while (dirent* e = readdir(d))
	{
		std::string n = e->d_name;
		if (n == "." || n == ".." || !IsDir(dir + "/" + n))
			continue;
		found = FindAppData(dir + "/" + n, depth - 1);
		if (!found.empty())
			break;
	}
	closedir(d);
	return found;
}
}

Catalog& TheCatalog()
{
	static Catalog c;
	return c;
}

std::string Catalog::CrdSysPath() const
{
	return appData.empty() ? "" : appData + "/Alrinor Geosystems/Zeno/Coordinate Systems/CrdSys.xml";
}
std::string Catalog::TransformationsPath() const
{
	return appData.empty() ? "" : appData + "/Alrinor Geosystems/Zeno/Datum Transformations/DatumTransformations.xml";
}

void Catalog::Load()
{
	std::lock_guard<std::recursive_mutex> g(lock);
	if (loaded)
		return;
	const char* env = getenv("ZENO_APPDATA");
	if (env && *env)
		appData = env;
	else
	{
		const char* root = getenv("ZENO_DATA_ROOT");
		appData = FindAppData(root && *root ? root : "zeno-data", 4);
	}
	crdSys = Node();
	crdSys.name = "CrdSys";
	transformations = Node();
	transformations.name = "DatumTransformations";
	if (!appData.empty())
	{
		Node n;
		if (ReadXmlFile(CrdSysPath(), n))
			crdSys = n;
		if (ReadXmlFile(TransformationsPath(), n))
			transformations = n;
	}
	loaded = true;
}

void Catalog::Reload()
{
	std::lock_guard<std::recursive_mutex> g(lock);
	loaded = false;
	Load();
}

void Catalog::SaveCrdSys()
{
	if (!appData.empty())
		WriteXmlFile(CrdSysPath(), crdSys);
}
void Catalog::SaveTransformations()
{
	if (!appData.empty())
	{
		mkdir((appData + "/Alrinor Geosystems/Zeno/Datum Transformations").c_str(), 0777);
		WriteXmlFile(TransformationsPath(), transformations);
	}
}

// ---- the coordinate-system sets: a set is a path of set names below the root
static bool IsSpatialRefNode(const Node& n)
{
	return n.name == "GeographicCoordinateSystem" || n.name == "ProjectedCoordinateSystem";
}

class SpatialRefSet : public Object
{
public:
	OBJECT_CLASS("SpatialReferenceSetClass", "ISpatialReferenceSet")
	std::vector<std::string> path;
	// The set's element in the catalog (the caller holds the lock), or null when it is gone.
	Node* Find() const
	{
		Node* n = &TheCatalog().crdSys;
		for (const std::string& s : path)
		{
			Node* next = nullptr;
			for (Node& k : n->kids)
				if (k.name == "Set" && k.Str("name") == s)
				{
					next = &k;
					break;
				}
			if (!(n = next))
				return nullptr;
		}
		return n;
	}
};

// A catalog entry's name; Open gives its spatial reference.
class NameObject : public Object
{
public:
	OBJECT_CLASS("NameClass", "IName")
	std::string name, text;
};

static SpatialRefSet* NewSet(const std::vector<std::string>& path)
{
	SpatialRefSet* s = new SpatialRefSet();
	s->path = path;
	return s;
}

#define SET(s) \
	SpatialRefSet* s = As<SpatialRefSet>(ip); \
	if (!s) \
		return E_INVALIDARG; \
	Catalog& cat = TheCatalog(); \
	std::lock_guard<std::recursive_mutex> guard(cat.lock); \
	cat.Load(); \
	Node* node = s->Find(); \
	if (!node) \
		return E_FAIL;

EXPORT HRESULT ISpatialReferenceSet_get_Name(void* ip, BSTR* v)
{
	SET(s);
	return OutStr(v, s->path.empty() ? node->Str("name") : s->path.back());
}

EXPORT HRESULT ISpatialReferenceSet_get_Path(void* ip, BSTR* v)
{
	SET(s);
	std::string p;
	for (const std::string& n : s->path)
		p += (p.empty() ? "" : "/") + n;
	return OutStr(v, p);
}

EXPORT HRESULT ISpatialReferenceSet_get_ParentSet(void* ip, void** v)
{
	SET(s);
	if (s->path.empty())
		return OutObject(v, nullptr);
	std::vector<std::string> up(s->path.begin(), s->path.end() - 1);
	return OutNew(v, NewSet(up));
}

EXPORT HRESULT ISpatialReferenceSet_GetSubSets(void* ip, void** v)
{
	SET(s);
	Enum* e = new Enum("IEnumSpatialReferenceSet");
	for (const Node& k : node->kids)
		if (k.name == "Set")
		{
			std::vector<std::string> p = s->path;
			p.push_back(k.Str("name"));
			e->Add(NewSet(p));
		}
	return OutNew(v, e);
}

EXPORT HRESULT ISpatialReferenceSet_GetSubSetByName(void* ip, const char16_t* name, void** v)
{
	SET(s);
	std::string n = U8(name);
	for (const Node& k : node->kids)
		if (k.name == "Set" && k.Str("name") == n)
		{
			std::vector<std::string> p = s->path;
			p.push_back(n);
			return OutNew(v, NewSet(p));
		}
	return E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceSet_CreateSubSet(void* ip, const char16_t* name, void** v)
{
	SET(s);
	std::string n = U8(name);
	bool exists = false;
	for (const Node& k : node->kids)
		exists |= k.name == "Set" && k.Str("name") == n;
	if (!exists)
		node->Add("Set").Set("name", n);
	cat.SaveCrdSys();
	std::vector<std::string> p = s->path;
	p.push_back(n);
	return OutNew(v, NewSet(p));
}

EXPORT HRESULT ISpatialReferenceSet_GetSpatialReferences(void* ip, void** v)
{
	SET(s);
	Enum* e = new Enum("IEnumName");
	for (const Node& k : node->kids)
		if (IsSpatialRefNode(k))
		{
			NameObject* n = new NameObject();
			n->name = k.Str("name");
			n->text = WriteXml(k);
			e->Add(n);
		}
	return OutNew(v, e);
}

EXPORT HRESULT ISpatialReferenceSet_GetSpatialReferenceByName(void* ip, const char16_t* name, void** v)
{
	SET(s);
	std::string n = U8(name);
	for (const Node& k : node->kids)
		if (IsSpatialRefNode(k) && k.Str("name") == n)
		{
			Object* o = FromNode(k);
			return o ? OutNew(v, o) : E_FAIL;
		}
	return E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceSet_SaveSpatialReference(void* ip, void* sr)
{
	SET(s);
	SpatialRef* r = As<SpatialRef>(sr);
	if (!r)
		return E_INVALIDARG;
	Node n;
	r->ToXml(n);
	for (Node& k : node->kids)
		if (IsSpatialRefNode(k) && k.Str("name") == r->name)
		{
			k = n;
			cat.SaveCrdSys();
			return S_OK;
		}
	node->kids.push_back(n);
	cat.SaveCrdSys();
	return S_OK;
}

static HRESULT RemoveKids(Node* node, const std::function<bool(const Node&)>& which)
{
	size_t before = node->kids.size();
	std::vector<Node> keep;
	for (Node& k : node->kids)
		if (!which(k))
			keep.push_back(k);
	node->kids.swap(keep);
	if (node->kids.size() != before)
		TheCatalog().SaveCrdSys();
	return S_OK;
}

EXPORT HRESULT ISpatialReferenceSet_DeleteSpatialReference(void* ip, const char16_t* name)
{
	SET(s);
	std::string n = U8(name);
	return RemoveKids(node, [&](const Node& k) { return IsSpatialRefNode(k) && k.Str("name") == n; });
}
EXPORT HRESULT ISpatialReferenceSet_DeleteAllSpatialReferences(void* ip)
{
	SET(s);
	return RemoveKids(node, IsSpatialRefNode);
}
EXPORT HRESULT ISpatialReferenceSet_DeleteSubSet(void* ip, const char16_t* name)
{
	SET(s);
	std::string n = U8(name);
	return RemoveKids(node, [&](const Node& k) { return k.name == "Set" && k.Str("name") == n; });
}
EXPORT HRESULT ISpatialReferenceSet_DeleteAllSubSets(void* ip)
{
	SET(s);
	return RemoveKids(node, [](const Node& k) { return k.name == "Set"; });
}
EXPORT HRESULT ISpatialReferenceSet_RenameSubSet(void* ip, const char16_t* from, const char16_t* to)
{
	SET(s);
	std::string a = U8(from), b = U8(to);
	for (Node& k : node->kids)
		if (k.name == "Set" && k.Str("name") == a)
		{
			k.Set("name", b);
			cat.SaveCrdSys();
			return S_OK;
		}
	return E_INVALIDARG;
}
EXPORT HRESULT ISpatialReferenceSet_IsEmpty(void* ip, BOOL* v)
{
	SET(s);
	return OutValue<BOOL>(v, node->kids.empty());
}

EXPORT HRESULT IName_get_Name(void* ip, BSTR* v)
{
	NameObject* n = As<NameObject>(ip);
	return n ? OutStr(v, n->name) : E_INVALIDARG;
}
EXPORT HRESULT IName_Open(void* ip, void** v)
{
	NameObject* n = As<NameObject>(ip);
	if (!n)
		return E_INVALIDARG;
	Object* o = FromString(n->text);
	return o ? OutNew(v, o) : E_FAIL;
}

Object* RootSet(const std::string& path)
{
	std::vector<std::string> p;
	size_t b = 0;
	while (b < path.size())
	{
		size_t e = path.find_first_of("/\\", b);
		if (e == std::string::npos)
			e = path.size();
		if (e > b)
			p.push_back(path.substr(b, e - b));
		b = e + 1;
	}
	Catalog& cat = TheCatalog();
	std::lock_guard<std::recursive_mutex> guard(cat.lock);
	cat.Load();
	SpatialRefSet* s = NewSet(p);
	if (!s->Find())
	{
		s->Release();
		return nullptr;
	}
	return s;
}

// ---- datum transformations of one datum
class DatumTransformationSet : public Object
{
public:
	OBJECT_CLASS("DatumTransformationSetClass", "IDatumTransformationSet")
	Ref<Datum> datum;
};

static std::vector<Ref<DatumTransformation>> TransformationsOf(const Node& list, const Datum* d, const Datum* other)
{
	std::vector<Ref<DatumTransformation>> out;
	for (const Node& k : list.kids)
	{
		Ref<Object> o = Ref<Object>::Adopt(FromNode(k));
		Ref<DatumTransformation> t(dynamic_cast<DatumTransformation*>(o.get()));
		if (!t || !t->datum1 || !t->datum2)
			continue;
		if (d && !t->datum1->SameAs(*d) && !t->datum2->SameAs(*d))
			continue;
		if (other && !t->Connects(*d, *other))
			continue;
		out.push_back(t);
	}
	return out;
}

#define TRFSET(s) \
	DatumTransformationSet* s = As<DatumTransformationSet>(ip); \
	if (!s) \
		return E_INVALIDARG; \
	Catalog& cat = TheCatalog(); \
	std::lock_guard<std::recursive_mutex> guard(cat.lock); \
	cat.Load();

EXPORT HRESULT IDatumTransformationSet_get_Datum(void* ip, void** v)
{
	TRFSET(s);
	return OutObject(v, s->datum);
}

EXPORT HRESULT IDatumTransformationSet_GetDatumTransformations(void* ip, void** v)
{
	TRFSET(s);
	Enum* e = new Enum("IEnumDatumTransformation");
	for (auto& t : TransformationsOf(cat.transformations, s->datum.get(), nullptr))
		e->items.push_back(Ref<Object>(t.get()));
	return OutNew(v, e);
}

// The catalog entry of a transformation: the same name between the same datums.
static Node* EntryOf(Node& list, const DatumTransformation& t)
{
	for (Node& k : list.kids)
	{
		Ref<Object> o = Ref<Object>::Adopt(FromNode(k));
		DatumTransformation* c = dynamic_cast<DatumTransformation*>(o.get());
		if (c && c->name == t.name && t.datum1 && t.datum2 && c->Connects(*t.datum1, *t.datum2))
			return &k;
	}
	return nullptr;
}

EXPORT HRESULT IDatumTransformationSet_SaveDatumTransformation(void* ip, void* trf)
{
	TRFSET(s);
	DatumTransformation* t = As<DatumTransformation>(trf);
	if (!t || !t->datum1 || !t->datum2)
		return E_INVALIDARG;
	Node n;
	t->ToXml(n);
	Node* old = EntryOf(cat.transformations, *t);
	if (old)
	{
		if (old->Num("default"))
			n.Set("default", 1);
		*old = n;
	}
	else
		cat.transformations.kids.push_back(n);
	cat.SaveTransformations();
	return S_OK;
}

EXPORT HRESULT IDatumTransformationSet_DeleteDatumTransformation(void* ip, void* trf)
{
	TRFSET(s);
	DatumTransformation* t = As<DatumTransformation>(trf);
	if (!t)
		return E_INVALIDARG;
	Node* old = EntryOf(cat.transformations, *t);
	if (old)
	{
		cat.transformations.kids.erase(cat.transformations.kids.begin() + (old - cat.transformations.kids.data()));
		cat.SaveTransformations();
	}
	return S_OK;
}

EXPORT HRESULT IDatumTransformationSet_DeleteAllDatumTransformations(void* ip)
{
	TRFSET(s);
	std::vector<Node> keep;
	for (Node& k : cat.transformations.kids)
	{
		Ref<Object> o = Ref<Object>::Adopt(FromNode(k));
		DatumTransformation* c = dynamic_cast<DatumTransformation*>(o.get());
		if (!c || !c->datum1 || !c->datum2 || (!c->datum1->SameAs(*s->datum) && !c->datum2->SameAs(*s->datum)))
			keep.push_back(k);
	}
	cat.transformations.kids.swap(keep);
	cat.SaveTransformations();
	return S_OK;
}

// The default is kept per pair of datums: setting one clears the others of its pair.
EXPORT HRESULT IDatumTransformationSet_SetDefaultDatumTransformation(void* ip, void* trf)
{
	TRFSET(s);
	DatumTransformation* t = As<DatumTransformation>(trf);
	if (!t || !t->datum1 || !t->datum2)
		return E_INVALIDARG;
	if (!EntryOf(cat.transformations, *t))
	{
		Node n;
		t->ToXml(n);
		cat.transformations.kids.push_back(n);
	}
	for (Node& k : cat.transformations.kids)
	{
		Ref<Object> o = Ref<Object>::Adopt(FromNode(k));
		DatumTransformation* c = dynamic_cast<DatumTransformation*>(o.get());
		if (!c || !c->Connects(*t->datum1, *t->datum2))
			continue;
		bool mine = c->name == t->name;
		std::vector<std::pair<std::string, std::string>> attrs;
		for (auto& a : k.attrs)
			if (a.first != "default")
				attrs.push_back(a);
		k.attrs.swap(attrs);
		if (mine)
			k.Set("default", 1);
	}
	cat.SaveTransformations();
	return S_OK;
}

EXPORT HRESULT IDatumTransformationSet_GetDefaultDatumTransformation(void* ip, void* datum, void** v)
{
	TRFSET(s);
	Datum* other = As<Datum>(datum);
	if (!other)
		return E_INVALIDARG;
	auto list = TransformationsOf(cat.transformations, s->datum.get(), other);
	for (auto& t : list)
		if (t->isDefault)
			return OutObject(v, t);
	return OutObject(v, list.empty() ? nullptr : list.front().get());
}

Object* NewTransformationSet(Datum* d)
{
	DatumTransformationSet* s = new DatumTransformationSet();
	s->datum = Ref<Datum>(d);
	return s;
}

// ---- a coordinate-system dataset read from a file (the catalog's format)
class CrdSysDataset : public Object
{
public:
	OBJECT_CLASS("AlrinorCrdSysDatasetClass", "IAlrinorCrdSysDataset")
	Node root;
};
COCLASS(AlrinorCrdSysDatasetClass, CrdSysDataset)

EXPORT HRESULT IAlrinorCrdSysDataset_Load(void* ip, const char16_t* file)
{
	CrdSysDataset* d = As<CrdSysDataset>(ip);
	if (!d)
		return E_INVALIDARG;
	return ReadXmlFile(U8(file), d->root) ? S_OK : E_FAIL;
}

static void Collect(const Node& n, const std::function<void(const Node&)>& f)
{
	for (const Node& k : n.kids)
	{
		f(k);
		Collect(k, f);
	}
}

EXPORT HRESULT IAlrinorCrdSysDataset_GetSpatialReferences(void* ip, void** v)
{
	CrdSysDataset* d = As<CrdSysDataset>(ip);
	if (!d)
		return E_INVALIDARG;
	Enum* e = new Enum("IEnumSpatialReference");
	Collect(d->root, [&](const Node& k) {
		if (IsSpatialRefNode(k))
			if (Object* o = FromNode(k))
				e->Add(o);
	});
	return OutNew(v, e);
}

EXPORT HRESULT IAlrinorCrdSysDataset_GetDatumTransformations(void* ip, void* datum, void** v)
{
	CrdSysDataset* d = As<CrdSysDataset>(ip);
	Datum* dt = As<Datum>(datum);
	if (!d || !dt)
		return E_INVALIDARG;
	Node list;
	Collect(d->root, [&](const Node& k) {
		if (k.name == "BursaWolfTransformation" || k.name == "MolodenskyBadekasTransformation")
			list.kids.push_back(k);
	});
	Enum* e = new Enum("IEnumDatumTransformation");
	for (auto& t : TransformationsOf(list, dt, nullptr))
		e->items.push_back(Ref<Object>(t.get()));
	return OutNew(v, e);
}

// ---- the geoid and grid model folders: <application data>/Alrinor Valleren/<folder>
class ModelList : public Object
{
public:
	const char* iface;
	std::vector<Ref<ModelFile>> models;
	explicit ModelList(const char* i) : iface(i) {}
	const char* ClassName() const override { return "ModelListClass"; }
	const char* Interfaces() const override { return iface; }
};

Object* ListModels(bool geoids)
{
	ModelList* l = new ModelList(geoids ? "IGeoidModels IDataModificationEvent" : "IGridBasedTransformationModels");
	Catalog& cat = TheCatalog();
	std::lock_guard<std::recursive_mutex> guard(cat.lock);
	cat.Load();
	if (cat.appData.empty())
		return l;
	std::string dir = cat.appData + "/Alrinor Valleren/" + (geoids ? "Geoid Models" : "CSCS Models");
	DIR* d = opendir(dir.c_str());
	if (!d)
		return l;
	std::vector<std::string> files;
	while (dirent* e = readdir(d))
		if (e->d_name[0] != '.')
			files.push_back(e->d_name);
	closedir(d);
	std::sort(files.begin(), files.end());
	for (const std::string& f : files)
	{
		Ref<ModelFile> m = geoids ? Ref<ModelFile>::Adopt(new GeoidModel()) : Ref<ModelFile>::Adopt(new GridModel());
		m->SetDataset(dir + "/" + f);
		if (m->Exists())
			l->models.push_back(m);
	}
	return l;
}

#define MODELS(l) \
	ModelList* l = As<ModelList>(ip); \
	if (!l) \
		return E_INVALIDARG;

static HRESULT ModelCount(void* ip, int32_t* v) { MODELS(l); return OutValue<int32_t>(v, (int32_t)l->models.size()); }
static HRESULT ModelAt(void* ip, int32_t i, void** v)
{
	MODELS(l);
	if (i < 0 || (size_t)i >= l->models.size())
		return E_INVALIDARG;
	return OutObject(v, l->models[i]);
}
static HRESULT ModelByName(void* ip, const char16_t* name, void** v)
{
	MODELS(l);
	std::string n = U8(name);
	for (auto& m : l->models)
		if (m->name == n)
			return OutObject(v, m);
	return OutObject(v, nullptr);
}
static HRESULT AddModel(void* ip, void* model)
{
	MODELS(l);
	ModelFile* m = As<ModelFile>(model);
	if (!m)
		return E_INVALIDARG;
	l->models.push_back(Ref<ModelFile>(m));
	return S_OK;
}
static HRESULT DeleteModel(void* ip, const char16_t* name)
{
	MODELS(l);
	std::string n = U8(name);
	for (size_t i = 0; i < l->models.size(); i++)
		if (l->models[i]->name == n)
		{
			l->models.erase(l->models.begin() + i);
			return S_OK;
		}
	return E_INVALIDARG;
}

EXPORT HRESULT IGeoidModels_get_Count(void* ip, int32_t* v) { return ModelCount(ip, v); }
EXPORT HRESULT IGeoidModels_get_Model(void* ip, int32_t i, void** v) { return ModelAt(ip, i, v); }
EXPORT HRESULT IGeoidModels_GetModelByName(void* ip, const char16_t* n, void** v) { return ModelByName(ip, n, v); }
EXPORT HRESULT IGeoidModels_AddModel(void* ip, void* m) { return AddModel(ip, m); }
EXPORT HRESULT IGeoidModels_DeleteModel(void* ip, const char16_t* n) { return DeleteModel(ip, n); }
EXPORT HRESULT IGridBasedTransformationModels_get_Count(void* ip, int32_t* v) { return ModelCount(ip, v); }
EXPORT HRESULT IGridBasedTransformationModels_get_Model(void* ip, int32_t i, void** v) { return ModelAt(ip, i, v); }
EXPORT HRESULT IGridBasedTransformationModels_GetModelByName(void* ip, const char16_t* n, void** v) { return ModelByName(ip, n, v); }
EXPORT HRESULT IGridBasedTransformationModels_AddModel(void* ip, void* m) { return AddModel(ip, m); }
EXPORT HRESULT IGridBasedTransformationModels_DeleteModel(void* ip, const char16_t* n) { return DeleteModel(ip, n); }
