#!/usr/bin/env python3
"""Writes the catalog files of the SpatialReferences stand-in from PROJ's EPSG database:
"Coordinate Systems/CrdSys.xml" (sets of coordinate systems) and
"Datum Transformations/DatumTransformations.xml" (the Helmert transformations of their datums to
WGS 84, the most accurate one the default). The app unpacks both from SpatialReferences.zip into
<application data>/Alrinor Geosystems/Zeno/.

Usage: make_catalog.py [proj.db]   (default /usr/share/proj/proj.db; writes next to this script)
"""
import os, sqlite3, sys
from xml.sax.saxutils import quoteattr

db = sqlite3.connect(sys.argv[1] if len(sys.argv) > 1 else '/usr/share/proj/proj.db')
here = os.path.dirname(os.path.abspath(__file__))

SETS = [
	('Geographic', [('GCS', 4326), ('GCS', 4258), ('GCS', 4277), ('GCS', 4230), ('GCS', 4314), ('GCS', 4269), ('GCS', 4283)]),
	('UTM/WGS 84 North', [('PCS', c) for c in range(32601, 32661)]),
	('UTM/WGS 84 South', [('PCS', c) for c in range(32701, 32761)]),
	('UTM/ETRS89', [('PCS', c) for c in range(25828, 25839)]),
	('Europe/United Kingdom', [('PCS', 27700), ('PCS', 29901), ('PCS', 29903), ('PCS', 2157)]),
	('Europe/Germany', [('PCS', c) for c in (31466, 31467, 31468, 31469, 25832, 25833, 3068)]),
	('Europe/Switzerland', [('PCS', 21781), ('PCS', 2056)]),
	('Europe/Netherlands', [('PCS', 28992)]),
	('Europe/Belgium', [('PCS', 31370)]),
	('Europe/France', [('PCS', 2154)]),
	('Europe/Austria', [('PCS', 31254), ('PCS', 31255), ('PCS', 31256)]),
	('Europe/Poland', [('PCS', 2180)]),
	('Europe/Italy', [('PCS', 3003), ('PCS', 3004)]),
	('Europe/Spain', [('PCS', 23029), ('PCS', 23030), ('PCS', 23031)]),
	('Europe/Hungary', [('PCS', 23700)]),
	('Europe/Czech Republic', [('PCS', 5514)]),
	('Europe/Romania', [('PCS', 31700)]),
	('Europe/Finland', [('PCS', 2393), ('PCS', 3067)]),
	('Europe/Sweden', [('PCS', 3006)]),
	('North America/NAD83 UTM', [('PCS', c) for c in range(26910, 26920)]),
	('Asia/Malaysia', [('PCS', 3168)]),
	('Oceania/New Zealand', [('PCS', 27200), ('PCS', 2193)]),
	('Oceania/Australia', [('PCS', c) for c in range(28349, 28357)]),
]
NAMES = {27700: 'British National Grid', 29901: 'Irish National Grid', 29903: 'Irish Grid', 4326: 'WGS 1984'}
# Systems whose projection the stand-in knows as a predefined one (alrinorPredefinedProjectionType).
PREDEFINED = {21781: 1, 2056: 8, 27200: 2, 3168: 3, 23700: 4, 3068: 5, 28992: 6, 2393: 7, 31700: 13, 5514: 917}


def one(sql, *args):
	return db.execute(sql, args).fetchone()


def fmt(v):
	return repr(float(v))


def angle(value, uom):
	if uom == '9110':  # sexagesimal DD.MMSSsss
		sign = -1 if value < 0 else 1
		v = abs(value)
		d = int(v)
		m = int(round((v - d) * 100, 8))
		s = (v - d - m / 100) * 10000
		return sign * (d + m / 60 + s / 3600)
	if uom == '9105':
		return value * 0.9
	return value


def ellipsoid_xml(code):
	name, a, invf, b = one("select name, semi_major_axis, inv_flattening, semi_minor_axis from ellipsoid where auth_name='EPSG' and code=?", code)
	f = 1 / invf if invf else (a - b) / a
	return '<Ellipsoid name=%s code="%s" a="%s" f="%s"/>' % (quoteattr(name), code, fmt(a), fmt(f))


def datum_xml(code, role=None):
	name, ell = one("select name, ellipsoid_code from geodetic_datum where auth_name='EPSG' and code=?", str(code))
	# named by its ESRI alias as a .prj's datum reads (without "D_", with spaces), where PROJ has one
	esri = one("select alt_name from alias_name where table_name='geodetic_datum' and auth_name='EPSG' and code=? and source='ESRI'", str(code))
	if esri:
		name = (esri[0][2:] if esri[0].startswith('D_') else esri[0]).replace('_', ' ')
	r = ' role="%d"' % role if role else ''
	return '<Datum name=%s code="%s"%s>%s</Datum>' % (quoteattr(name), code, r, ellipsoid_xml(ell))


def gcs(code):
	name, datum = one("select name, datum_code from geodetic_crs where auth_name='EPSG' and code=?", str(code))
	return name, datum


def gcs_xml(code, name=None):
	n, datum = gcs(code)
	return '<GeographicCoordinateSystem name=%s code="%s" xyUnit="502" zUnit="101" primeMeridian="0">%s</GeographicCoordinateSystem>' % (
		quoteattr(name or NAMES.get(code, n)), code, datum_xml(datum))


def params(conv):
	row = one('select * from conversion where auth_name=\'EPSG\' and code=?', conv)
	cols = [d[0] for d in db.execute('select * from conversion limit 0').description]
	r = dict(zip(cols, row))
	p = {}
	for i in range(1, 8):
		c = r['param%d_code' % i]
		if c:
			v = r['param%d_value' % i]
			p[str(c)] = angle(v, str(r['param%d_uom_code' % i]))
	return str(r['method_code']), p


def projection_xml(code, conv, name):
	method, p = params(conv)
	get = lambda *keys: next((p[k] for k in keys if k in p), 0)
	fe, fn = get('8806', '8826', '8816'), get('8807', '8827', '8817')
	lat0, lon0 = get('8801', '8821', '8811'), get('8802', '8822', '8812')
	k = get('8805', '8815') or 1
	a = {'name': name, 'falseEasting': fe, 'falseNorthing': fn, 'centralMeridian': lon0, 'latitudeOfOrigin': lat0, 'scale': k}
	if code in PREDEFINED:
		a = {'name': name, 'predefinedType': PREDEFINED[code]}
		kind = 9
	elif int(conv) // 100 in (160, 161) and 1 <= int(conv) % 100 <= 60:  # EPSG's "UTM zone nN" (160nn) and "nS" (161nn)
		kind, a['zone'], a['hemisphere'] = 4, int(conv) % 100, 2 if int(conv) // 100 == 160 else 1
	elif method == '9807':
		kind = 2
	elif method == '9801':
		kind, a['lambertType'] = 6, 1
	elif method == '9802':
		kind, a['lambertType'], a['parallel1'], a['parallel2'] = 6, 2, get('8823'), get('8824')
	elif method == '9809':
		kind, a['stereographicType'] = 7, 2
	elif method == '9806':
		kind = 5
	elif method == '9804':
		kind = 1
	elif method == '9805':
		kind, a['latitudeOfOrigin'], a['scale'] = 1, get('8823'), 1
	else:
		raise SystemExit('EPSG:%s: method %s has no projection here' % (code, method))
	attrs = ' '.join('%s=%s' % (key, quoteattr(str(v) if isinstance(v, str) else repr(v))) for key, v in [('type', kind)] + list(a.items()))
	return '<Projection %s/>' % attrs


def pcs_xml(code):
	name, cs, geo, conv = one("select name, coordinate_system_code, geodetic_crs_code, conversion_code from projected_crs where auth_name='EPSG' and code=?", str(code))
	uom = one("select uom_code from axis where coordinate_system_auth_name='EPSG' and coordinate_system_code=? order by coordinate_system_order", cs)[0]
	if str(uom) != '9001':
		raise SystemExit('EPSG:%s is not in metres' % code)
	name = NAMES.get(code, name)
	return name, int(gcs(geo)[1]), '<ProjectedCoordinateSystem name=%s code="%s" xyUnit="101" zUnit="101">%s%s</ProjectedCoordinateSystem>' % (
		quoteattr(name), code, projection_xml(code, conv, name), gcs_xml(int(geo)))


def crdsys():
	datums = set()
	tree = {}
	for path, entries in SETS:
		node = tree
		for part in path.split('/'):
			node = node.setdefault(part, {})
		items = node.setdefault('', [])
		for kind, code in entries:
			if kind == 'GCS':
				items.append(gcs_xml(code))
				datums.add(int(gcs(code)[1]))
			else:
				_, datum, xml = pcs_xml(code)
				items.append(xml)
				datums.add(datum)
	out = ['<?xml version="1.0" encoding="utf-8"?>', '<CrdSys>']

	def walk(node, depth):
		for key, sub in node.items():
			if key == '':
				continue
			out.append('\t' * depth + '<Set name=%s>' % quoteattr(key))
			walk(sub, depth + 1)
			for item in sub.get('', []):
				out.append('\t' * (depth + 1) + item)
			out.append('\t' * depth + '</Set>')
	walk(tree, 1)
	out.append('</CrdSys>')
	return '\n'.join(out) + '\n', datums


METHODS = {'9603': 'BW', '9606': 'BW', '9607': 'BW-CF', '1061': 'MB', '9636': 'MB-CF'}


def transformations(datums):
	out = ['<?xml version="1.0" encoding="utf-8"?>', '<DatumTransformations>']
	for datum in sorted(datums - {6326}):
		rows = db.execute("""select h.code, h.name, h.method_code, h.accuracy, h.tx, h.ty, h.tz, h.rx, h.ry, h.rz, h.scale_difference, h.px, h.py, h.pz,
			h.rotation_uom_code, h.scale_difference_uom_code, h.translation_uom_code
			from helmert_transformation h join geodetic_crs g on g.auth_name = h.source_crs_auth_name and g.code = h.source_crs_code
			where h.auth_name = 'EPSG' and h.deprecated = 0 and h.target_crs_auth_name = 'EPSG' and h.target_crs_code = '4326'
			and g.datum_auth_name = 'EPSG' and g.datum_code = ? and g.type = 'geographic 2D' and h.epoch is null and h.rate_tx is null""", (str(datum),)).fetchall()
		rows = [tuple(str(v) if i in (0, 2, 14, 15, 16) and v is not None else v for i, v in enumerate(r)) for r in rows]
		rows = [r for r in rows if r[2] in METHODS and (r[14] in (None, '9104')) and (r[15] in (None, '9202')) and r[16] in (None, '9001')]
		rows.sort(key=lambda r: (r[3] if r[3] is not None else 999, int(r[0])))
		for i, r in enumerate(rows[:3]):
			code, name, method = r[0], r[1], METHODS[r[2]]
			rx, ry, rz = (r[7] or 0, r[8] or 0, r[9] or 0)
			if method.endswith('CF'):
				rx, ry, rz = -rx, -ry, -rz
			tag = 'MolodenskyBadekasTransformation' if method.startswith('MB') else 'BursaWolfTransformation'
			attrs = [('name', name), ('code', code), ('direction', 1), ('heightKind', 1)]
			if tag.startswith('Molodensky'):
				attrs += [('x0', r[11]), ('y0', r[12]), ('z0', r[13])]
			attrs += [('dx', r[4]), ('dy', r[5]), ('dz', r[6]), ('rx', rx), ('ry', ry), ('rz', rz), ('ppm', r[10] or 0)]
			if i == 0:
				attrs.append(('default', 1))
			a = ' '.join('%s=%s' % (k, quoteattr(v if isinstance(v, str) else repr(float(v)) if isinstance(v, float) else str(v))) for k, v in attrs)
			out.append('\t<%s %s>%s%s</%s>' % (tag, a, datum_xml(6326, 1), datum_xml(datum, 2), tag))
	out.append('</DatumTransformations>')
	return '\n'.join(out) + '\n'


text, datums = crdsys()
for folder, name, content in [('Coordinate Systems', 'CrdSys.xml', text), ('Datum Transformations', 'DatumTransformations.xml', transformations(datums))]:
	os.makedirs(os.path.join(here, folder), exist_ok=True)
	with open(os.path.join(here, folder, name), 'w', encoding='utf-8') as f:
		f.write(content)
