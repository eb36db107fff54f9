// Stands in for the SystemUtilities library: its licence functions always refuse (no key decodes,
// none is stored or made, no system information decodes); the application cache path is kept and the
// baud rate of a serial device is set through termios.
#include "core.h"
#include <mutex>
#include <termios.h>

namespace
{
std::mutex s_lock;
ustring s_cachePath;
}

EXPORT void Init(const char* licenseFile, void* data)
{
}

EXPORT BOOL AddLicense(const char* key)
{
	return false;
}

EXPORT BOOL DecodeLicenseInfo(const char* key, uint32_t* serial, uint8_t* softwareOption, uint8_t* licenseOption, uint16_t* expireDay)
{
	if (serial)
		*serial = 0;
	if (softwareOption)
		*softwareOption = 0;
	if (licenseOption)
		*licenseOption = 0;
	if (expireDay)
		*expireDay = 0;
	return false;
}

EXPORT BOOL DecodeSoftwareOption(uint8_t softwareOption, uint8_t* licenseType, uint16_t* expireDay)
{
	if (licenseType)
		*licenseType = 0;
	if (expireDay)
		*expireDay = 0;
	return false;
}

EXPORT BOOL DecodeMaintenanceLicense(uint8_t softwareOption, uint16_t* expireDay)
{
	if (expireDay)
		*expireDay = 0;
	return false;
}

EXPORT BOOL GetLicense(uint8_t licenseType, uint32_t licenseId, uint8_t keyBufferSize, char** key)
{
	if (key)
		*key = nullptr;
	return false;
}

EXPORT BOOL DecodeSystemInfo(const void* data, uint32_t* equipmentId, uint32_t* serial, int64_t* hardwareNumber, uint8_t* sensorType)
{
	if (equipmentId)
		*equipmentId = 0;
	if (serial)
		*serial = 0;
	if (hardwareNumber)
		*hardwareNumber = 0;
	if (sensorType)
		*sensorType = 0;
	return false;
}

EXPORT void SetApplicationCachePath(const char16_t* path)
{
	std::lock_guard<std::mutex> lock(s_lock);
	s_cachePath = FromBstr(path);
}

// 0 on success, -1 (errno set) when fd is no terminal or the rate is not a standard one.
EXPORT int SetBaudrate(int fd, int baudrate)
{
	static const struct { int rate; speed_t speed; } rates[] = {
		{1200, B1200}, {2400, B2400}, {4800, B4800}, {9600, B9600}, {19200, B19200}, {38400, B38400},
		{57600, B57600}, {115200, B115200}, {230400, B230400}, {460800, B460800}, {921600, B921600}};
	struct termios tio;
	if (tcgetattr(fd, &tio) != 0)
		return -1;
	for (auto& r : rates)
	{
		if (r.rate == baudrate)
		{
			if (cfsetspeed(&tio, r.speed) != 0)
				return -1;
			return tcsetattr(fd, TCSANOW, &tio);
		}
	}
	return -1;
}
