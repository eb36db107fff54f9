// Stands in for the mMap map SDK the renderer is built on: the app only calls myVR::getVersion() to
// have the library loaded.
#define MMAP_EXPORT __attribute__((visibility("default")))

namespace myVR
{
MMAP_EXPORT int getVersion()
{
	return 1;
}
}
