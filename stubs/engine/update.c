/* Stand-in for the native update engine (UpdateEngine.dll), built as libUpdateEngine.so. There is no
 * update service to reach, so both calls answer as the engine does without a connection (-4,
 * "network connection problem") and hand back no data. Not the vendor's engine. */
#include <stdint.h>
#include <stdlib.h>

#define EXPORT __attribute__((visibility("default")))

typedef struct { int32_t ResultID; char *ErrorMessage; int32_t NeedUpdate; int32_t LicenseExpired;
                 char *Imgid, *System, *Platform, *Firmversion, *Buildnum, *Builddate, *Releasetype, *Version, *InstallFile; } UpdateResult;

static UpdateResult no_connection(void)
{
    UpdateResult r = { -4, (char *)"Network connection problem: the update server cannot be reached.", 0, 0,
                       NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL };
    return r;
}

EXPORT UpdateResult UpdateCheck(const char *LogPath, const char *TempFilePath)
{
    (void)LogPath; (void)TempFilePath;
    return no_connection();
}

EXPORT UpdateResult UpdateDownload(const char *data, const char *signature, const char *FileName, const char *LogPath,
                                   const char *DownloadPath, const char *Imageid, const char *System, const char *Platform,
                                   const char *FirmwareVersion, const char *Buildnum, const char *Builddate,
                                   const char *ReleaseType, const char *Version, void (*callback)(int percent))
{
    (void)data; (void)signature; (void)FileName; (void)LogPath; (void)DownloadPath; (void)Imageid; (void)System;
    (void)Platform; (void)FirmwareVersion; (void)Buildnum; (void)Builddate; (void)ReleaseType; (void)Version; (void)callback;
    return no_connection();
}

EXPORT void UpdateEngineFreeMemory(void *p)
{
    free(p);
}
