// Stands in for the Geometry library's objects: points (X/Y/Z, type, id, standard deviations),
// envelopes, paths, rings, straight lines and multipart polylines and polygons, with the planar (or,
// for geographic spatial references, local ellipsoidal) measures their callers need.
#pragma once
#include "core.h"
#include <functional>

enum GeometryType
{
	geomUnknown, geomPoint, geomMultipoint, geomPolyline, geomPolygon, geomEnvelope, geomPath, geomRing,
	geomStraightLine, geomCircularArc
};

struct Box
{
	double x0 = 1e300, y0 = 1e300, x1 = -1e300, y1 = -1e300;
	bool Empty() const { return x0 > x1; }
	void Add(double x, double y)
	{
		x0 = std::min(x0, x); y0 = std::min(y0, y);
		x1 = std::max(x1, x); y1 = std::max(y1, y);
	}
	void Add(const Box& b)
	{
		if (!b.Empty())
			Add(b.x0, b.y0), Add(b.x1, b.y1);
	}
};

class Point;

class Geometry : public Object
{
public:
	Ref<Object> sr, trf; // spatial reference and datum transformation
	virtual int GeometryType() const = 0;
	virtual Box Bounds() const = 0;
	virtual bool IsEmpty() const { return Bounds().Empty(); }
	// Every point the geometry holds (for projecting and transforming).
	virtual void ForEachPoint(const std::function<void(Point&)>& f) = 0;
	// A new geometry of the same class with the same coordinates; sr/trf are shared.
	virtual Geometry* Copy() const = 0;
	Object* Clone() const override { return Copy(); }
	HRESULT Assign(const Object& other) override;
	bool IsEqual(const Object& other) const override;
	// Persistence: the references, then the coordinates (the body).
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
	virtual void SaveBody(Stream& s) const = 0;
	virtual bool LoadBody(Stream& s) = 0;
};

class Point : public Geometry
{
public:
	OBJECT_CLASS("PointClass", "IGeometry IGeometry2 IPoint IPositionQuality IRelationalOperator ITopologicalOperator ITransform" PERSIST_IFACES)
	double x = 0, y = 0, z = 0;
	int type = 0, id = 0;
	double sd[5] = {0, 0, 0, 0, 0}; // X, Y, Z, 2D, 3D
	int GeometryType() const override { return geomPoint; }
	Box Bounds() const override;
	bool IsEmpty() const override { return false; }
	void ForEachPoint(const std::function<void(Point&)>& f) override { f(*this); }
	Geometry* Copy() const override;
	void SaveBody(Stream& s) const override;
	bool LoadBody(Stream& s) override;
	void CopyFrom(const Point& p); // coordinates, type, id and deviations (not the references)
};
Point* NewPoint(double x, double y, double z, int type, const Ref<Object>& sr);

class Envelope : public Geometry
{
public:
	OBJECT_CLASS("EnvelopeClass", "IGeometry IGeometry2 IEnvelope IRelationalOperator ITopologicalOperator ITransform" PERSIST_IFACES)
	Box box;
	int GeometryType() const override { return geomEnvelope; }
	Box Bounds() const override { return box; }
	void ForEachPoint(const std::function<void(Point&)>& f) override;
	Geometry* Copy() const override;
	void SaveBody(Stream& s) const override;
	bool LoadBody(Stream& s) override;
};

// A sequence of vertices: paths, rings (closed without repeating the first vertex) and straight
// lines (two vertices).
class Curve : public Geometry
{
public:
	std::vector<Ref<Point>> pts;
	virtual bool Closed() const { return false; }
	void ForEachPoint(const std::function<void(Point&)>& f) override;
	Box Bounds() const override;
	bool IsEmpty() const override { return pts.empty(); }
	void SaveBody(Stream& s) const override;
	bool LoadBody(Stream& s) override;
	void CopyPoints(const Curve& from);
};

class Path : public Curve
{
public:
	OBJECT_CLASS("PathClass", "IGeometry IGeometry2 ICurve IPath IPointCollection ISegmentCollection IRelationalOperator ITopologicalOperator ITransform" PERSIST_IFACES)
	int GeometryType() const override { return geomPath; }
	Geometry* Copy() const override;
};

class Ring : public Curve
{
public:
	OBJECT_CLASS("RingClass", "IGeometry IGeometry2 ICurve IRing IArea IPointCollection ISegmentCollection IRelationalOperator ITopologicalOperator ITransform" PERSIST_IFACES)
	bool outside = true;
	bool Closed() const override { return true; }
	int GeometryType() const override { return geomRing; }
	Geometry* Copy() const override;
	void SaveBody(Stream& s) const override;
	bool LoadBody(Stream& s) override;
};

class StraightLine : public Curve
{
public:
	OBJECT_CLASS("StraightLineClass", "IGeometry IGeometry2 ICurve ISegment IStraightLine ITransform" PERSIST_IFACES)
	StraightLine();
	int GeometryType() const override { return geomStraightLine; }
	Geometry* Copy() const override;
};

// Polylines (parts = paths) and polygons (parts = rings); the parts are live objects.
class Poly : public Geometry
{
public:
	std::vector<Ref<Curve>> parts;
	void ForEachPoint(const std::function<void(Point&)>& f) override;
	Box Bounds() const override;
	bool IsEmpty() const override;
	void SaveBody(Stream& s) const override;
	bool LoadBody(Stream& s) override;
	virtual Curve* NewPart() const = 0;
	// The part an added geometry becomes (the object itself when it is of the part kind).
	Ref<Curve> AsPart(Geometry* g) const;
	void CopyParts(const Poly& from);
};

class Polyline : public Poly
{
public:
	OBJECT_CLASS("PolylineClass", "IGeometry IGeometry2 ICurve IPolycurve IPolyline IPointCollection ISegmentCollection IGeometryCollection IRelationalOperator ITopologicalOperator ITransform" PERSIST_IFACES)
	int GeometryType() const override { return geomPolyline; }
	Curve* NewPart() const override { return new Path(); }
	Geometry* Copy() const override;
};

class Polygon : public Poly
{
public:
	OBJECT_CLASS("PolygonClass", "IGeometry IGeometry2 ICurve IPolycurve IPolygon IArea IPointCollection ISegmentCollection IGeometryCollection IRelationalOperator ITopologicalOperator ITransform" PERSIST_IFACES)
	int GeometryType() const override { return geomPolygon; }
	Curve* NewPart() const override { return new Ring(); }
	Geometry* Copy() const override;
};

// The parts of a geometry as vertex lists (a curve is one part, a polyline or polygon each of its parts).
std::vector<Curve*> PartsOf(Geometry* g);

// Metres around an origin: identity on a projected (or unknown) spatial reference, the local
// ellipsoidal scale (metres per unit of longitude and latitude) on a geographic one.
struct LocalFrame
{
	double x0 = 0, y0 = 0, kx = 1, ky = 1;
	LocalFrame(const Object* sr, double ox, double oy);
	void ToLocal(double x, double y, double& u, double& v) const { u = (x - x0) * kx; v = (y - y0) * ky; }
	void FromLocal(double u, double v, double& x, double& y) const { x = x0 + u / kx; y = y0 + v / ky; }
};

// Measures: in the units of the coordinates, or in metres on a geographic spatial reference.
double Distance2D(const Object* sr, double x0, double y0, double x1, double y1);
double Azimuth(const Object* sr, double x0, double y0, double x1, double y1); // radians clockwise from north
double CurveLength(Geometry* g);
double Area(Geometry* g); // outside rings positive, holes negative
// Whether (x, y) hits the geometry within `radius` metres (map units on a projected reference):
// hitType bits 1 = a vertex, 2 = the boundary (a line), 4 = the surface (inside a polygon).
bool HitTest(Geometry* g, double x, double y, double radius, int hitType);
