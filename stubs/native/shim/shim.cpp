// Stands in for one native library under its DllImport name (libGeometry.so, libAtl.so, ...): it holds
// no code and only loads libZenoNative.so, whose exports dlsym finds through it.
