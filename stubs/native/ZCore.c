/* Stand-in for ZCore.dll, the handheld vendor's library (a device here). The handheld model that
   CheckType reports comes from the setting QUADATIA_HANDHELD in the environment (a model code
   such as "Q8H" or "QS6"; unset means no model is reported). Registration, expiry, licence grade
   and the device ID refuse; the power switches only keep their state. */
#include <stdlib.h>
#include <string.h>

int Initialize(void) { return 1; }

int CheckRegisterStatus(int *year, int *month, int *day) { return 0; }

int GetDisplayDeviceIdString(unsigned char *text, int maxLength) { return 0; }

int Register(const unsigned char *code) { return 0; }

int IsExpired(int year, int month, int day) { return 1; }

int GetLibraryGrade(unsigned char *grade) { return 0; }

int CheckType(unsigned char *code)
{
    const char *model = getenv("QUADATIA_HANDHELD");
    if (model == NULL || *model == '\0')
        return 0;
    size_t length = strlen(model);
    memcpy(code, model, length < 10 ? length : 10);
    return 1;
}

static int gprs, bt, wifi, gps;

void OpenGprs(void) { gprs = 1; }
void CloseGprs(void) { gprs = 0; }
int GetGPRSPowerState(void) { return gprs; }
void OpenBT(void) { bt = 1; }
void CloseBT(void) { bt = 0; }
int GetBTPowerState(void) { return bt; }
void OpenWifi(void) { wifi = 1; }
void CloseWifi(void) { wifi = 0; }
int GetWifiPowerState(void) { return wifi; }
void OpenGPS(void) { gps = 1; }
void CloseGPS(void) { gps = 0; }
int GetGPSPowerState(void) { return gps; }
