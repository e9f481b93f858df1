/* Stand-in for MorphDriverInstallHelper.dll, the native tool that installs and removes the audio
   device driver (a device, not rebuilt here). It installs nothing: each call appends one line
   "<function> <inf path> <driver id>" to the file named by MORPH_DRIVER_LOG (when set) and reports
   success (0). */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

static int32_t record(const char *function, const char *inf, const char *id)
{
	const char *log = getenv("MORPH_DRIVER_LOG");
	FILE *f;
	if (log == NULL || *log == '\0')
		return 0;
	f = fopen(log, "a");
	if (f == NULL)
		return 0;
	fprintf(f, "%s %s %s\n", function, inf ? inf : "", id ? id : "");
	fclose(f);
	return 0;
}

int32_t InstallDriver(const char *driverInfPath, const char *driverID)
{
	return record("InstallDriver", driverInfPath, driverID);
}

int32_t UninstallDriver(const char *driverInfPath, const char *driverID)
{
	return record("UninstallDriver", driverInfPath, driverID);
}
