#!/usr/bin/env python3
"""Writes the interface table of the native stand-ins: every [Guid] of a C# type in the tree.

Usage: guids.py ROOT OUT. Each line of OUT is `{GUID-as-struct, "Name"},`; a leading "_" of the
type name is dropped, so `_IFoo` and `IFoo` name the same interface.
"""
import os, re, sys

root, out = sys.argv[1], sys.argv[2]
os.makedirs(os.path.dirname(os.path.abspath(out)), exist_ok=True)
attr = re.compile(r'\[\s*(?:System\.Runtime\.InteropServices\.)?Guid(?:Attribute)?\s*\(\s*"([0-9A-Fa-f-]{36})"\s*\)\s*\]')
decl = re.compile(r'\b(class|interface|struct|enum|delegate)\s+(?:[\w.<>]+\s+)??(\w+)\s*[:{(<\n\r]')
rows = set()
for d, dirs, files in os.walk(root):
	dirs[:] = [x for x in dirs if x not in ('build', 'bin', 'obj', '.git', 'tests')]
	for f in files:
		if not f.endswith('.cs'):
			continue
		text = open(os.path.join(d, f), encoding='utf-8', errors='replace').read()
		for m in attr.finditer(text):
			n = decl.search(text, m.end(), m.end() + 400)
			if n and n.group(1) in ('class', 'interface', 'struct'):
				rows.add((m.group(1).upper(), n.group(2).lstrip('_')))
lines = []
for g, name in sorted(rows, key=lambda r: (r[1], r[0])):
	h = g.replace('-', '')
	b = ', '.join('0x' + h[i:i + 2] for i in range(16, 32, 2))
	lines.append('{{{{0x{0}, 0x{1}, 0x{2}, {{{3}}}}}, "{4}"}},'.format(h[0:8], h[8:12], h[12:16], b, name))
text = '\n'.join(lines) + '\n'
if not os.path.exists(out) or open(out).read() != text:
	open(out, 'w').write(text)
