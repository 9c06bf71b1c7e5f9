/*
 * Stand-in for the scanner's native library (libCuChameleon.so) and for the scanners behind it.
 * The real library and hardware are not on these machines; this file simulates two USB scanners
 * (id 1: an A4 scanner with void printer, CMC7 reader, double-sheet sensor and RGB LED bar; id 2:
 * an A6 scanner with the upper CIS only) so that the C# wrapper and the demo run for real.
 * Every answer is computed from what the caller passes; images are drawn and encoded here
 * (BMP by hand, PNG with libpng, JPEG with libjpeg, TIFF with libtiff).
 * The decoder licence is always refused: there is no key.
 */
#include <dirent.h>
#include <errno.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

#include <jpeglib.h>
#include <png.h>
#include <tiffio.h>

#define EXPORT __attribute__((visibility("default")))

/* CuResult codes, as in the C# enum */
enum {
    CU_SUCCESS = 0, CU_NOT_INITIALIZED = 1, CU_ALREADY_INITIALIZED = 2, CU_DECODER_NOT_SUPPORTED = 3,
    CU_PRINTER_NOT_SUPPORTED = 4, CU_NULL_DEC_LICENSE = 8, CU_LOG_PATH = 9, CU_FILE_READ = 11,
    CU_PARAMETER_INVALID = 17, CU_PARAMETER_BUFFER_SIZE = 18, CU_NULL_POINTER = 19,
    CU_DEVICE_NOT_CONNECTED = 20, CU_DEVICE_NOT_SUPPORTED = 21, CU_DEVICE_INVALID_ID = 22,
    CU_MICR_NOT_FOUND = 28, CU_PAPER_NOT_PRESENT = 34, CU_DEVICE_UPGRADE_ERROR = 37,
    CU_DATA_NOT_AVAILABLE = 42, CU_IMAGE_FORMAT = 43, CU_DEVICE_LOOP_ACTIVE = 49,
    CU_DEVICE_LOOP_NOT_ACTIVE = 50
};

/* eChameleonFeatures, eCuWorkingParameter, eCuLogVerbosity */
#define FEATURE_DECODER 4u
#define WP_LOG_ENABLE (1u << 0)
#define WP_LOG_IMAGES (1u << 1)
#define WP_LOG_STDOUT (1u << 5)
#define WP_LOG_BACKUP (1u << 8)
#define LOG_ERROR 2
#define LOG_FUNCTION 5

/* ImageFileFormat */
enum { IFF_RAW, IFF_TIFF, IFF_TIFF_RLE, IFF_TIFF_LZW, IFF_TIFF_CCITT4, IFF_TIFF_CCITT3, IFF_BMP, IFF_PNG,
       IFF_JPEG, IFF_JPEG_NATIVE, IFF_COUNT };
static const char *format_ext[IFF_COUNT] = { "raw", "tiff", "tiff", "tiff", "tiff", "tiff", "bmp", "png", "jpeg", "jpeg" };

/* ScanSide, FormStanding, FormMovement, eCHMoveMode, eCHScanMode, eCHPaperStatus */
#define SIDE_FRONT 1
#define SIDE_BACK 2
enum { FS_MOVE_FRONT, FS_MOVE_BACK, FS_HOLD_TIGHT };
enum { FM_MOVE_LEFT, FM_MOVE_RIGHT, FM_HOLD };
enum { MOVE_NO_MOVE, MOVE_EJECT, MOVE_RETRACT, MOVE_WAIT };
#define SCAN_MODE_SCAN 1
enum { PAPER_NOT_PRESENT, PAPER_PRESENT };

/* SensorStatus, OptionalStatus */
#define SENSOR_NOPAPER 0
#define SENSOR_PRESENT 1
#define NOT_AVAILABLE 0xff

/* eDeviceModel, eScannerType */
#define MODEL_A6_SCANNER 2
#define MODEL_A4_216_VOID_SCANNER 4

#pragma pack(push, 1)
typedef struct {
    uint32_t dwDeviceID, dwVid, dwPid;
    char szSerialNumber[64];
    uint32_t scannerType, deviceModel, commPort;
    char szIPAddress[64];
    uint32_t dwIPPort;
    int32_t dFileDescriptor;
    uint8_t bUsbEnpointRx, bUsbEnpointTx, bUsbEnpointRx_RT, bUsbEnpointTx_RT;
} ScannerDeviceStruct;

typedef struct {
    uint32_t PaperMaxSize;
    uint8_t bDoubleSheetSensor, bPaperHeldBackCap, bCoverOpenSensor, bCisUp, bCisDown, bDoubleMotor,
        bMICRDataCMC7Reader, bLedBarPresent, bRGBLedBar, bHardwareDeskewingSupported, bSkewDetectSupported;
    uint32_t ScannerModel;
    uint16_t voidPrinterWidthDots;
} ScannerCapabilitiesStruct;

typedef struct {
    uint8_t *bytImageBuffer;
    uint32_t dwImageBufferSize, dwImageWidth, dwImageHeight;
    uint16_t imageDepth;
    uint8_t imageFormat, nScanSide;
    uint32_t imageResolution;
} ImageFromScannerStruct;

typedef struct { uint8_t bCropThreshold, cropPrecision; } CropParametersStruct;

typedef struct {
    uint8_t bScanInProgress, bEjectInProgress, bRetractInProgress, bCalibrationInProgress, bErrorShortTicket,
        bErrorLongTicket, bErrorPitTickle;
} ScannerStatusExtendedStruct;

typedef struct {
    uint32_t dwLedChannel, ledLight;
    int32_t bResetPreviousState;
    uint8_t RGB_Led_RedValue, RGB_Led_GreenValue, RGB_Led_BlueValue;
} LedBarSettingStruct;

typedef struct {
    uint8_t wantedScanSide;
    uint32_t dwResolution;
    uint16_t imageColorDepth;
    uint8_t imageOutFormat;
    uint32_t dwJpgQuality;
    int32_t bCropDeskewing, bHardwareDeskewing;
    uint8_t formStandingAfterScan;
    uint32_t doubleSheetDetection, paperHeldBackDetection;
    int32_t nBrightness, bKeepLastImageInMemory;
    uint8_t nRetryMovementBeforeStartScan, bPaperSkewDetection, bDisableCalibrationCorrection;
} ScanParametersStruct;

typedef struct {
    uint8_t SensorInputRightRight, SensorInputCenterRight, SensorInputCenterLeft, SensorInputLeftLeft,
        SensorInternalInputLeft, SensorInternalInputRight, SensorOutputRightRight, SensorOutputCenterRight,
        SensorOutputCenterLeft, SensorOutputLeftLeft;
    int32_t bDoubleSheet, bScanCanceled, bScanInProgress, bLoadingPaper, bScannerCoverOpen, bPaperJam,
        bJAMPaperHeldBack, bMotorOn, bTicketOnEnterCenter, bTicketOnEnterA4, bTicketLoaded, bTicketOnExit;
    uint8_t SensorVoidPrintHead;
    int32_t bPrintHeadReady, bExternalCoverOpen, bSkewDetected, bPaperRemoved;
    uint8_t buffReserved[111];
} ScannerStatusStruct;

typedef struct { uint8_t bPeakFilter, bADCThreshold, bSpaceThreshold; uint8_t reserved[128]; } UltrasonicParametersStruct;

typedef struct {
    uint32_t polling_status_time_ms, paper_min_time_free_ms, paper_min_time_cover_ms;
    uint8_t unused[2048];
} sCHLoopParams;

typedef struct {
    uint32_t hardware_error_flag, paper_jammed_flag, cover_open_flag;
    uint8_t unused[1024];
} sCHDeviceHwStatus;
#pragma pack(pop)

typedef int (*PaperCallback)(uint32_t deviceId, uint32_t *paperStatus, uint32_t *scanMode);
typedef int (*ScanCallback)(uint32_t deviceId, sCHDeviceHwStatus *hwStatus, uint32_t resultCode, uint32_t *moveAfterScan);
typedef int (*StatusCallback)(uint32_t deviceId, sCHDeviceHwStatus *hwStatus);

/* Where the sheet is: gone, waiting at the top (entrance), or held inside */
enum { PAPER_NONE, PAPER_TOP, PAPER_HELD };

typedef struct {
    uint8_t *data;
    uint32_t size, width, height, resolution;
    uint16_t depth;
    uint8_t format, side;
} Image;

typedef struct Loop Loop;

typedef struct {
    uint32_t id, model, type, pid;
    const char *serial, *hardware, *modelName;
    ScannerCapabilitiesStruct caps;
    char firmware[256];
    uint32_t scanCounter, sheetNo, printedLen;
    int connected, paper, scanned, keepImages;
    Image images[2];
    char cmc7[64];
    UltrasonicParametersStruct ultrasonic;
    CropParametersStruct crop;
    uint8_t bwThreshold, rejectLeft, rejectRight;
    LedBarSettingStruct led;
    uint32_t nvParams[16];
    int calibrated;
    Loop *loop;
} Device;

struct Loop {
    Device *device;
    ScanParametersStruct params;
    PaperCallback paperCb;
    ScanCallback scanCb;
    StatusCallback statusCb;
    int stop;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int initialized;
static uint32_t logVerbosity, workingParams;
static FILE *logFile;
static char logDir[1024];
static sCHLoopParams loopParams = { 25, 50, 50, { 0 } };
static Device devices[2];
static int devicesReady;

/* ---------- logging ---------- */

static void log_line(int level, const char *fmt, ...)
{
    if (!logFile || level > (int)logVerbosity)
        return;
    char text[1024];
    va_list args;
    va_start(args, fmt);
    vsnprintf(text, sizeof text, fmt, args);
    va_end(args);
    struct timeval tv;
    gettimeofday(&tv, NULL);
    char stamp[32];
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&tv.tv_sec));
    fprintf(logFile, "%s.%03ld [%d] %s\n", stamp, (long)(tv.tv_usec / 1000), level, text);
    fflush(logFile);
    if (workingParams & WP_LOG_STDOUT)
        printf("%s.%03ld [%d] %s\n", stamp, (long)(tv.tv_usec / 1000), level, text);
}

/* Logs the call's outcome (errors at ERROR, successes at FUNCTION) and hands the code back */
static uint32_t done(const char *function, uint32_t deviceId, uint32_t code)
{
    log_line(code == CU_SUCCESS ? LOG_FUNCTION : LOG_ERROR, "%s(device %u) -> %u", function, deviceId, code);
    return code;
}

#define RETURN(code) do { uint32_t code_ = done(__func__, deviceId, (code)); pthread_mutex_unlock(&lock); return code_; } while (0)

/* ---------- devices ---------- */

static void device_defaults(Device *d)
{
    memset(&d->ultrasonic, 0, sizeof d->ultrasonic);
    d->ultrasonic.bPeakFilter = 4;
    d->ultrasonic.bADCThreshold = 100;
    d->ultrasonic.bSpaceThreshold = 10;
    d->crop.bCropThreshold = 40;
    d->crop.cropPrecision = 0;
    d->bwThreshold = 128;
    d->rejectLeft = d->rejectRight = 0;
    memset(&d->led, 0, sizeof d->led);
    memset(d->nvParams, 0, sizeof d->nvParams);
    d->calibrated = 0;
}

static void devices_setup(void)
{
    if (devicesReady)
        return;
    devicesReady = 1;
    Device *a4 = &devices[0], *a6 = &devices[1];
    a4->id = 1; a4->model = MODEL_A4_216_VOID_SCANNER; a4->type = 4; a4->pid = 0x0001;
    a4->serial = "SIM-A4V-000001"; a4->hardware = "HW A4V rev.B"; a4->modelName = "A4_216_VOID_SCANNER";
    strcpy(a4->firmware, "FW A4V 1.0.0");
    a4->caps = (ScannerCapabilitiesStruct){ 4, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, MODEL_A4_216_VOID_SCANNER, 832 };
    a6->id = 2; a6->model = MODEL_A6_SCANNER; a6->type = 6; a6->pid = 0x0002;
    a6->serial = "SIM-A6-000002"; a6->hardware = "HW A6 rev.A"; a6->modelName = "A6_SCANNER";
    strcpy(a6->firmware, "FW A6 1.0.0");
    a6->caps = (ScannerCapabilitiesStruct){ 6, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, MODEL_A6_SCANNER, 0 };
    device_defaults(a4);
    device_defaults(a6);
}

static Device *find_device(uint32_t id)
{
    for (int i = 0; i < 2; i++)
        if (devices[i].id == id)
            return &devices[i];
    return NULL;
}

/* The common checks of a device call: library up, known id, connected */
static uint32_t device_check(uint32_t deviceId, Device **device)
{
    if (!initialized)
        return CU_NOT_INITIALIZED;
    *device = find_device(deviceId);
    if (!*device)
        return CU_DEVICE_INVALID_ID;
    if (!(*device)->connected)
        return CU_DEVICE_NOT_CONNECTED;
    return CU_SUCCESS;
}

#define DEVICE_CALL(deviceId) \
    Device *d = NULL; \
    pthread_mutex_lock(&lock); \
    { uint32_t check_ = device_check(deviceId, &d); if (check_ != CU_SUCCESS) RETURN(check_); }

static void forget_images(Device *d)
{
    for (int i = 0; i < 2; i++) {
        free(d->images[i].data);
        memset(&d->images[i], 0, sizeof d->images[i]);
    }
    d->scanned = 0;
}

static uint32_t copy_string(const char *value, char *buffer, uint32_t size)
{
    if (!buffer)
        return CU_NULL_POINTER;
    if (strlen(value) >= size)
        return CU_PARAMETER_BUFFER_SIZE;
    strcpy(buffer, value);
    return CU_SUCCESS;
}

/* ---------- library ---------- */

EXPORT uint32_t InitLibrary(uint32_t features, uint32_t verbosity, const char *logFilePath, uint32_t working)
{
    uint32_t deviceId = 0;
    pthread_mutex_lock(&lock);
    if (initialized)
        RETURN(CU_ALREADY_INITIALIZED);
    if (features & FEATURE_DECODER)
        RETURN(CU_NULL_DEC_LICENSE);
    devices_setup();
    logVerbosity = verbosity;
    workingParams = working;
    if (working & WP_LOG_ENABLE) {
        if (!logFilePath)
            RETURN(CU_LOG_PATH);
        snprintf(logDir, sizeof logDir, "%s", logFilePath);
        char path[1100], backup[1100];
        snprintf(path, sizeof path, "%s/CuChameleon.log", logDir);
        snprintf(backup, sizeof backup, "%s/CuChameleon.backup.log", logDir);
        if (working & WP_LOG_BACKUP)
            rename(path, backup);
        logFile = fopen(path, "w");
        if (!logFile)
            RETURN(CU_LOG_PATH);
    }
    initialized = 1;
    log_line(4, "InitLibrary features 0x%x verbosity %u working 0x%x", features, verbosity, working);
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t DeInitLibrary(void)
{
    uint32_t deviceId = 0;
    pthread_mutex_lock(&lock);
    if (!initialized)
        RETURN(CU_NOT_INITIALIZED);
    for (int i = 0; i < 2; i++) {
        if (devices[i].loop) {
            devices[i].loop->stop = 1;
            devices[i].loop = NULL;
        }
        devices[i].connected = 0;
    }
    done(__func__, deviceId, CU_SUCCESS);
    if (logFile)
        fclose(logFile);
    logFile = NULL;
    initialized = 0;
    pthread_mutex_unlock(&lock);
    return CU_SUCCESS;
}

EXPORT uint32_t GetLibraryRelease(char *buffer, uint32_t size)
{
    uint32_t deviceId = 0;
    pthread_mutex_lock(&lock);
    if (!initialized)
        RETURN(CU_NOT_INITIALIZED);
    RETURN(copy_string("CuChameleon stand-in 1.0.0", buffer, size));
}

/* ---------- discovery and connection ---------- */

EXPORT uint32_t Scanner_GetDevicesAvailable(ScannerDeviceStruct *list, uint32_t *count, uint8_t port, uint32_t searchTime,
                                            uint32_t reserved, void *reservedPtr)
{
    (void)searchTime; (void)reserved; (void)reservedPtr;
    uint32_t deviceId = 0;
    pthread_mutex_lock(&lock);
    if (!initialized)
        RETURN(CU_NOT_INITIALIZED);
    if (!list || !count)
        RETURN(CU_NULL_POINTER);
    uint32_t found = (port == 1) ? 0 : 2; /* the simulated scanners are USB devices */
    if (found > *count)
        found = *count;
    for (uint32_t i = 0; i < found; i++) {
        Device *d = &devices[i];
        ScannerDeviceStruct *s = &list[i];
        memset(s, 0, sizeof *s);
        s->dwDeviceID = d->id;
        s->dwVid = 0xC0DE;
        s->dwPid = d->pid;
        snprintf(s->szSerialNumber, sizeof s->szSerialNumber, "%s", d->serial);
        s->scannerType = d->type;
        s->deviceModel = d->model;
        s->commPort = 0;
        s->dFileDescriptor = -1;
        s->bUsbEnpointRx = 0x81; s->bUsbEnpointTx = 0x02; s->bUsbEnpointRx_RT = 0x83; s->bUsbEnpointTx_RT = 0x04;
    }
    *count = found;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_Connect(uint32_t deviceId)
{
    pthread_mutex_lock(&lock);
    if (!initialized)
        RETURN(CU_NOT_INITIALIZED);
    Device *d = find_device(deviceId);
    if (!d)
        RETURN(CU_DEVICE_INVALID_ID);
    d->connected = 1;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_Disconnect(uint32_t deviceId)
{
    DEVICE_CALL(deviceId);
    if (d->loop) {
        d->loop->stop = 1;
        d->loop = NULL;
    }
    d->connected = 0;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_IsOnline(uint32_t deviceId)
{
    DEVICE_CALL(deviceId);
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t GetFirmwareRelease(uint32_t deviceId, char *buffer, uint32_t size)
{
    DEVICE_CALL(deviceId);
    RETURN(copy_string(d->firmware, buffer, size));
}

EXPORT uint32_t GetHardwareRelease(uint32_t deviceId, char *buffer, uint32_t size)
{
    DEVICE_CALL(deviceId);
    RETURN(copy_string(d->hardware, buffer, size));
}

EXPORT uint32_t GetModelRelease(uint32_t deviceId, char *buffer, uint32_t size)
{
    DEVICE_CALL(deviceId);
    RETURN(copy_string(d->modelName, buffer, size));
}

EXPORT uint32_t Scanner_GetCapabilities(uint32_t deviceId, ScannerCapabilitiesStruct *caps)
{
    DEVICE_CALL(deviceId);
    if (!caps)
        RETURN(CU_NULL_POINTER);
    *caps = d->caps;
    RETURN(CU_SUCCESS);
}

/* ---------- status ---------- */

static void fill_status(const Device *d, ScannerStatusStruct *s)
{
    int a4 = d->caps.PaperMaxSize == 4;
    uint8_t top = d->paper == PAPER_TOP ? SENSOR_PRESENT : SENSOR_NOPAPER;
    uint8_t held = d->paper == PAPER_HELD ? SENSOR_PRESENT : SENSOR_NOPAPER;
    memset(s, 0, sizeof *s);
    s->SensorInputCenterRight = s->SensorInputCenterLeft = top;
    s->SensorInputRightRight = s->SensorInputLeftLeft = a4 ? top : NOT_AVAILABLE;
    s->SensorInternalInputLeft = s->SensorInternalInputRight = held;
    s->SensorOutputRightRight = s->SensorOutputCenterRight = s->SensorOutputCenterLeft = s->SensorOutputLeftLeft =
        a4 ? SENSOR_NOPAPER : NOT_AVAILABLE;
    s->bTicketOnEnterCenter = d->paper == PAPER_TOP;
    s->bTicketOnEnterA4 = a4 && d->paper == PAPER_TOP;
    s->bTicketLoaded = d->paper == PAPER_HELD;
    s->SensorVoidPrintHead = d->caps.voidPrinterWidthDots ? SENSOR_NOPAPER : NOT_AVAILABLE;
    s->bPrintHeadReady = d->caps.voidPrinterWidthDots != 0;
    s->bPaperRemoved = d->scanned && d->paper == PAPER_NONE;
}

EXPORT uint32_t Scanner_GetStatus(uint32_t deviceId, ScannerStatusStruct *status)
{
    DEVICE_CALL(deviceId);
    if (!status)
        RETURN(CU_NULL_POINTER);
    fill_status(d, status);
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_GetStatusEx(uint32_t deviceId, ScannerStatusStruct *status, ScannerStatusExtendedStruct *extended)
{
    DEVICE_CALL(deviceId);
    if (!status || !extended)
        RETURN(CU_NULL_POINTER);
    fill_status(d, status);
    memset(extended, 0, sizeof *extended);
    if (!d->caps.voidPrinterWidthDots)
        extended->bErrorPitTickle = NOT_AVAILABLE;
    RETURN(CU_SUCCESS);
}

/* ---------- images ---------- */

typedef struct { uint8_t *data; size_t size, capacity; toff_t pos; } MemoryFile;

static void memory_write(MemoryFile *m, const void *data, size_t size)
{
    if (m->pos + size > m->capacity) {
        m->capacity = (m->pos + size) * 2;
        m->data = realloc(m->data, m->capacity);
    }
    memcpy(m->data + m->pos, data, size);
    m->pos += size;
    if (m->pos > m->size)
        m->size = m->pos;
}

/* Picture of a ticket, in millimetres, so that every resolution shows the same ticket.
 * It differs by side (header colour, mark), sheet number (stripes, code bars) and UV (a seal). */
static void ticket_pixel(int side, uint32_t sheet, double x, double y, uint8_t rgb[3], uint8_t *uv)
{
    int r = 246, g = 244, b = 236;
    if (side == SIDE_BACK) { r = 236; g = 240; b = 248; }
    if (x < 1.5 || y < 1.5 || x > 78.5 || y > 148.5) { r = g = b = 30; }
    else if (y >= 4 && y < 14) {
        if (side == SIDE_FRONT) { r = 20; g = 60; b = 160; } else { r = 160; g = 30; b = 30; }
    } else if (y >= 20 && y < 50) {
        int stripes = (int)(sheet % 8) + 1;
        double sx = x - 8;
        if (sx >= 0 && (int)(sx / 4) % 2 == 0 && (int)(sx / 8) < stripes) { r = 0; g = 130; b = 40; }
    } else if (y >= 60 && y < 90) {
        double dx = x - 40, dy = y - 75;
        int inside = side == SIDE_FRONT ? dx * dx + dy * dy < 12 * 12 : (dx > -12 && dx < 12 && dy > -12 && dy < 12);
        if (inside) { r = 200; g = 150; b = 20; }
    } else if (y >= 130 && y < 140) {
        uint32_t code = sheet * 2654435761u ^ (uint32_t)side * 40503u;
        int bar = (int)((x - 8) / 2);
        if (x >= 8 && bar < 32 && ((x - 8) - bar * 2) < 1.2 && (code >> bar & 1)) { r = g = b = 10; }
    }
    double ux = x - 40, uy = y - 110;
    *uv = (ux * ux + uy * uy < (8 + sheet % 5) * (8 + sheet % 5)) ? 240 : 20;
    rgb[0] = (uint8_t)r; rgb[1] = (uint8_t)g; rgb[2] = (uint8_t)b;
}

/* Draws one side as grey/1-bit (one byte a pixel, 1-bit as 0 or 255) or RGB (three bytes a pixel) */
static uint8_t *draw_side(const Device *d, const ScanParametersStruct *p, int side, uint32_t w, uint32_t h, int channels)
{
    int bpp = p->imageColorDepth & 0xff, channel = p->imageColorDepth >> 8;
    uint8_t *pixels = malloc((size_t)w * h * channels);
    double mm = 25.4 / p->dwResolution;
    for (uint32_t y = 0; y < h; y++) {
        for (uint32_t x = 0; x < w; x++) {
            uint8_t rgb[3], uv;
            ticket_pixel(side, d->sheetNo, x * mm, y * mm, rgb, &uv);
            int bright = p->nBrightness;
            uint8_t *out = pixels + ((size_t)y * w + x) * channels;
            if (channels == 3) {
                for (int c = 0; c < 3; c++) {
                    int v = rgb[c];
                    if (channel == 6 && uv > 100)
                        v = c == 1 ? v / 3 : (v + uv) / 2;
                    v += bright;
                    out[c] = (uint8_t)(v < 0 ? 0 : v > 255 ? 255 : v);
                }
                continue;
            }
            int v;
            switch (channel) {
            case 2: v = rgb[0]; break;
            case 3: v = rgb[1]; break;
            case 4: v = rgb[2]; break;
            case 5: v = uv; break;
            default: v = (rgb[0] * 299 + rgb[1] * 587 + rgb[2] * 114) / 1000; break;
            }
            if (channel == 6 && uv > v)
                v = uv;
            v += bright;
            v = v < 0 ? 0 : v > 255 ? 255 : v;
            if (bpp == 1)
                v = v >= d->bwThreshold ? 255 : 0;
            out[0] = (uint8_t)v;
        }
    }
    return pixels;
}

static void encode_raw(MemoryFile *m, const uint8_t *px, uint32_t w, uint32_t h, int bpp)
{
    if (bpp != 1) {
        memory_write(m, px, (size_t)w * h * (bpp / 8));
        return;
    }
    uint32_t row = (w + 7) / 8;
    uint8_t *line = malloc(row);
    for (uint32_t y = 0; y < h; y++) {
        memset(line, 0, row);
        for (uint32_t x = 0; x < w; x++)
            if (px[(size_t)y * w + x])
                line[x / 8] |= (uint8_t)(0x80 >> (x % 8));
        memory_write(m, line, row);
    }
    free(line);
}

static void put16(uint8_t *p, uint16_t v) { p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); }
static void put32(uint8_t *p, uint32_t v) { put16(p, (uint16_t)v); put16(p + 2, (uint16_t)(v >> 16)); }

static void encode_bmp(MemoryFile *m, const uint8_t *px, uint32_t w, uint32_t h, int bpp, uint32_t dpi)
{
    uint32_t colours = bpp == 24 ? 0 : (bpp == 8 ? 256 : 2);
    uint32_t row = ((w * bpp + 31) / 32) * 4;
    uint32_t offset = 54 + colours * 4;
    uint8_t header[54] = { 'B', 'M' };
    put32(header + 2, offset + row * h);
    put32(header + 10, offset);
    put32(header + 14, 40);
    put32(header + 18, w);
    put32(header + 22, h);
    put16(header + 26, 1);
    put16(header + 28, (uint16_t)bpp);
    put32(header + 34, row * h);
    put32(header + 38, (uint32_t)(dpi / 0.0254 + 0.5));
    put32(header + 42, (uint32_t)(dpi / 0.0254 + 0.5));
    put32(header + 46, colours);
    memory_write(m, header, sizeof header);
    for (uint32_t i = 0; i < colours; i++) {
        uint8_t v = (uint8_t)(colours == 2 ? i * 255 : i), entry[4] = { v, v, v, 0 };
        memory_write(m, entry, 4);
    }
    uint8_t *line = malloc(row);
    for (uint32_t y = h; y-- > 0;) {
        memset(line, 0, row);
        const uint8_t *src = px + (size_t)y * w * (bpp == 24 ? 3 : 1);
        for (uint32_t x = 0; x < w; x++) {
            if (bpp == 24) {
                line[x * 3] = src[x * 3 + 2]; line[x * 3 + 1] = src[x * 3 + 1]; line[x * 3 + 2] = src[x * 3];
            } else if (bpp == 8) {
                line[x] = src[x];
            } else if (src[x]) {
                line[x / 8] |= (uint8_t)(0x80 >> (x % 8));
            }
        }
        memory_write(m, line, row);
    }
    free(line);
}

static void png_write_memory(png_structp png, png_bytep data, png_size_t size)
{
    memory_write(png_get_io_ptr(png), data, size);
}

static void png_flush_memory(png_structp png) { (void)png; }

static int encode_png(MemoryFile *m, const uint8_t *px, uint32_t w, uint32_t h, int bpp, uint32_t dpi)
{
    png_structp png = png_create_write_struct(PNG_LIBPNG_VER_STRING, NULL, NULL, NULL);
    png_infop info = png_create_info_struct(png);
    uint32_t row = bpp == 1 ? (w + 7) / 8 : w * (bpp / 8);
    uint8_t *line = malloc(row);
    if (setjmp(png_jmpbuf(png))) {
        png_destroy_write_struct(&png, &info);
        free(line);
        return -1;
    }
    png_set_write_fn(png, m, png_write_memory, png_flush_memory);
    png_set_IHDR(png, info, w, h, bpp == 1 ? 1 : 8, bpp == 24 ? PNG_COLOR_TYPE_RGB : PNG_COLOR_TYPE_GRAY,
                 PNG_INTERLACE_NONE, PNG_COMPRESSION_TYPE_DEFAULT, PNG_FILTER_TYPE_DEFAULT);
    png_set_pHYs(png, info, (png_uint_32)(dpi / 0.0254 + 0.5), (png_uint_32)(dpi / 0.0254 + 0.5), PNG_RESOLUTION_METER);
    png_write_info(png, info);
    for (uint32_t y = 0; y < h; y++) {
        if (bpp == 1) {
            memset(line, 0, row);
            for (uint32_t x = 0; x < w; x++)
                if (px[(size_t)y * w + x])
                    line[x / 8] |= (uint8_t)(0x80 >> (x % 8));
        } else {
            memcpy(line, px + (size_t)y * row, row);
        }
        png_write_row(png, line);
    }
    png_write_end(png, NULL);
    png_destroy_write_struct(&png, &info);
    free(line);
    return 0;
}

static void encode_jpeg(MemoryFile *m, const uint8_t *px, uint32_t w, uint32_t h, int bpp, uint32_t dpi, uint32_t quality)
{
    struct jpeg_compress_struct cinfo;
    struct jpeg_error_mgr jerr;
    unsigned char *out = NULL;
    unsigned long outSize = 0;
    cinfo.err = jpeg_std_error(&jerr);
    jpeg_create_compress(&cinfo);
    jpeg_mem_dest(&cinfo, &out, &outSize);
    cinfo.image_width = w;
    cinfo.image_height = h;
    cinfo.input_components = bpp == 24 ? 3 : 1;
    cinfo.in_color_space = bpp == 24 ? JCS_RGB : JCS_GRAYSCALE;
    jpeg_set_defaults(&cinfo);
    jpeg_set_quality(&cinfo, quality == 0 ? 1 : (int)quality, TRUE);
    cinfo.density_unit = 1;
    cinfo.X_density = cinfo.Y_density = (UINT16)dpi;
    jpeg_start_compress(&cinfo, TRUE);
    while (cinfo.next_scanline < h) {
        JSAMPROW row = (JSAMPROW)(px + (size_t)cinfo.next_scanline * w * cinfo.input_components);
        jpeg_write_scanlines(&cinfo, &row, 1);
    }
    jpeg_finish_compress(&cinfo);
    jpeg_destroy_compress(&cinfo);
    memory_write(m, out, outSize);
    free(out);
}

static tsize_t tiff_read(thandle_t h, tdata_t data, tsize_t size)
{
    MemoryFile *m = h;
    if (m->pos >= m->size)
        return 0;
    if ((size_t)size > m->size - m->pos)
        size = (tsize_t)(m->size - m->pos);
    memcpy(data, m->data + m->pos, size);
    m->pos += size;
    return size;
}

static tsize_t tiff_write(thandle_t h, tdata_t data, tsize_t size)
{
    memory_write(h, data, size);
    return size;
}

static toff_t tiff_seek(thandle_t h, toff_t offset, int whence)
{
    MemoryFile *m = h;
    toff_t base = whence == SEEK_CUR ? m->pos : whence == SEEK_END ? m->size : 0;
    m->pos = base + offset;
    if (m->pos > m->size) {
        uint8_t zero = 0;
        toff_t target = m->pos;
        m->pos = m->size;
        while (m->pos < target)
            memory_write(m, &zero, 1);
    }
    return m->pos;
}

static int tiff_close(thandle_t h) { (void)h; return 0; }
static toff_t tiff_size(thandle_t h) { return ((MemoryFile *)h)->size; }
static int tiff_map(thandle_t h, tdata_t *base, toff_t *size) { (void)h; (void)base; (void)size; return 0; }
static void tiff_unmap(thandle_t h, tdata_t base, toff_t size) { (void)h; (void)base; (void)size; }

static int encode_tiff(MemoryFile *m, const uint8_t *px, uint32_t w, uint32_t h, int bpp, uint32_t dpi, int format)
{
    static const uint16_t compression[IFF_COUNT] = { 0, COMPRESSION_NONE, COMPRESSION_PACKBITS, COMPRESSION_LZW,
                                                     COMPRESSION_CCITTFAX4, COMPRESSION_CCITTFAX3 };
    TIFF *tif = TIFFClientOpen("scan", "w", (thandle_t)m, tiff_read, tiff_write, tiff_seek, tiff_close, tiff_size,
                               tiff_map, tiff_unmap);
    if (!tif)
        return -1;
    TIFFSetField(tif, TIFFTAG_IMAGEWIDTH, w);
    TIFFSetField(tif, TIFFTAG_IMAGELENGTH, h);
    TIFFSetField(tif, TIFFTAG_BITSPERSAMPLE, bpp == 1 ? 1 : 8);
    TIFFSetField(tif, TIFFTAG_SAMPLESPERPIXEL, bpp == 24 ? 3 : 1);
    TIFFSetField(tif, TIFFTAG_PHOTOMETRIC, bpp == 24 ? PHOTOMETRIC_RGB : PHOTOMETRIC_MINISBLACK);
    TIFFSetField(tif, TIFFTAG_PLANARCONFIG, PLANARCONFIG_CONTIG);
    TIFFSetField(tif, TIFFTAG_COMPRESSION, compression[format]);
    TIFFSetField(tif, TIFFTAG_ROWSPERSTRIP, bpp == 1 ? h : 64);
    TIFFSetField(tif, TIFFTAG_XRESOLUTION, (float)dpi);
    TIFFSetField(tif, TIFFTAG_YRESOLUTION, (float)dpi);
    TIFFSetField(tif, TIFFTAG_RESOLUTIONUNIT, RESUNIT_INCH);
    uint32_t row = bpp == 1 ? (w + 7) / 8 : w * (bpp / 8);
    uint8_t *line = malloc(row);
    int result = 0;
    for (uint32_t y = 0; y < h && result == 0; y++) {
        if (bpp == 1) {
            memset(line, 0, row);
            for (uint32_t x = 0; x < w; x++)
                if (px[(size_t)y * w + x])
                    line[x / 8] |= (uint8_t)(0x80 >> (x % 8));
        } else {
            memcpy(line, px + (size_t)y * row, row);
        }
        if (TIFFWriteScanline(tif, line, y, 0) < 0)
            result = -1;
    }
    free(line);
    TIFFClose(tif);
    return result;
}

/* The checks of Scanner_CheckParameters, shared by the scans and the loop */
static uint32_t check_parameters(const Device *d, const ScanParametersStruct *p)
{
    int bpp = p->imageColorDepth & 0xff, channel = p->imageColorDepth >> 8;
    if (p->wantedScanSide < SIDE_FRONT || p->wantedScanSide > (SIDE_FRONT | SIDE_BACK))
        return CU_PARAMETER_INVALID;
    if (((p->wantedScanSide & SIDE_FRONT) && !d->caps.bCisUp) || ((p->wantedScanSide & SIDE_BACK) && !d->caps.bCisDown))
        return CU_PARAMETER_INVALID;
    switch (p->dwResolution) {
    case 100: case 150: case 200: case 250: case 300: case 600: break;
    default: return CU_PARAMETER_INVALID;
    }
    if ((bpp != 1 && bpp != 8 && bpp != 24) || channel > 6 || (bpp == 24 && channel != 1 && channel != 6) ||
        (bpp != 24 && channel == 1))
        return CU_PARAMETER_INVALID;
    if (p->imageOutFormat >= IFF_COUNT)
        return CU_IMAGE_FORMAT;
    if ((p->imageOutFormat == IFF_JPEG || p->imageOutFormat == IFF_JPEG_NATIVE) && bpp == 1)
        return CU_IMAGE_FORMAT;
    if ((p->imageOutFormat == IFF_TIFF_CCITT3 || p->imageOutFormat == IFF_TIFF_CCITT4) && bpp != 1)
        return CU_IMAGE_FORMAT;
    if (p->dwJpgQuality > 100 || p->formStandingAfterScan > FS_HOLD_TIGHT)
        return CU_PARAMETER_INVALID;
    return CU_SUCCESS;
}

static void log_image(const Device *d, const Image *img)
{
    if (!logFile || !(workingParams & WP_LOG_IMAGES))
        return;
    char path[1200];
    snprintf(path, sizeof path, "%s/scan_%u_%06u_%s.%s", logDir, d->id, d->scanCounter,
             img->side == SIDE_FRONT ? "front" : "back", format_ext[img->format]);
    FILE *f = fopen(path, "wb");
    if (f) {
        fwrite(img->data, 1, img->size, f);
        fclose(f);
    }
}

/* Scans the sheet now in the device: every requested side, encoded as asked */
static uint32_t scan_sheet(Device *d, const ScanParametersStruct *p)
{
    int bpp = p->imageColorDepth & 0xff;
    uint32_t w = (uint32_t)(80.0 * p->dwResolution / 25.4) / 8 * 8;
    uint32_t h = (uint32_t)(150.0 * p->dwResolution / 25.4 + 0.5);
    forget_images(d);
    for (int i = 0; i < 2; i++) {
        int side = i == 0 ? SIDE_FRONT : SIDE_BACK;
        if (!(p->wantedScanSide & side))
            continue;
        uint8_t *px = draw_side(d, p, side, w, h, bpp == 24 ? 3 : 1);
        MemoryFile m = { 0 };
        int failed = 0;
        switch (p->imageOutFormat) {
        case IFF_RAW: encode_raw(&m, px, w, h, bpp); break;
        case IFF_BMP: encode_bmp(&m, px, w, h, bpp, p->dwResolution); break;
        case IFF_PNG: failed = encode_png(&m, px, w, h, bpp, p->dwResolution); break;
        case IFF_JPEG: case IFF_JPEG_NATIVE: encode_jpeg(&m, px, w, h, bpp, p->dwResolution, p->dwJpgQuality); break;
        default: failed = encode_tiff(&m, px, w, h, bpp, p->dwResolution, p->imageOutFormat); break;
        }
        free(px);
        if (failed) {
            free(m.data);
            forget_images(d);
            return CU_IMAGE_FORMAT;
        }
        d->images[i] = (Image){ m.data, (uint32_t)m.size, w, h, p->dwResolution, p->imageColorDepth, p->imageOutFormat,
                                (uint8_t)side };
    }
    d->scanned = 1;
    d->keepImages = p->bKeepLastImageInMemory != 0;
    d->scanCounter++;
    snprintf(d->cmc7, sizeof d->cmc7, "<%04u%06u<0%02u%05u>%012u:", d->id, d->sheetNo % 1000000, d->id,
             d->sheetNo % 100000, d->scanCounter * 7919u % 1000000000u);
    for (int i = 0; i < 2; i++)
        if (d->images[i].data)
            log_image(d, &d->images[i]);
    return CU_SUCCESS;
}

/* Moves a sheet after a scan or a print as a FormStanding asks */
static void stand_sheet(Device *d, uint8_t standing)
{
    d->paper = standing == FS_MOVE_FRONT ? PAPER_NONE : standing == FS_MOVE_BACK ? PAPER_TOP : PAPER_HELD;
}

EXPORT uint32_t Scanner_CheckParameters(uint32_t deviceId, const ScanParametersStruct *p)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    RETURN(check_parameters(d, p));
}

EXPORT uint32_t Scanner_StartScan(uint32_t deviceId, const ScanParametersStruct *p, uint32_t *frontLen, uint32_t *rearLen)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    if (d->loop)
        RETURN(CU_DEVICE_LOOP_ACTIVE);
    uint32_t check = check_parameters(d, p);
    if (check != CU_SUCCESS)
        RETURN(check);
    /* a sheet still in the device is taken out, and a new one is fed */
    d->sheetNo++;
    d->paper = PAPER_HELD;
    uint32_t result = scan_sheet(d, p);
    if (result != CU_SUCCESS)
        RETURN(result);
    stand_sheet(d, p->formStandingAfterScan);
    if (frontLen)
        *frontLen = d->images[0].size;
    if (rearLen)
        *rearLen = d->images[1].size;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_GetLastImageDataSize(uint32_t deviceId, uint32_t *frontLen, uint32_t *rearLen)
{
    DEVICE_CALL(deviceId);
    if (!frontLen || !rearLen)
        RETURN(CU_NULL_POINTER);
    if (!d->scanned)
        RETURN(CU_DATA_NOT_AVAILABLE);
    *frontLen = d->images[0].size;
    *rearLen = d->images[1].size;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_GetLastImageData(uint32_t deviceId, ImageFromScannerStruct *front, ImageFromScannerStruct *rear)
{
    DEVICE_CALL(deviceId);
    if (!d->scanned)
        RETURN(CU_DATA_NOT_AVAILABLE);
    ImageFromScannerStruct *out[2] = { front, rear };
    for (int i = 0; i < 2; i++) {
        const Image *img = &d->images[i];
        if (!out[i] || !img->data)
            continue;
        if (!out[i]->bytImageBuffer || out[i]->dwImageBufferSize < img->size)
            RETURN(CU_PARAMETER_BUFFER_SIZE);
    }
    for (int i = 0; i < 2; i++) {
        const Image *img = &d->images[i];
        if (!out[i] || !img->data)
            continue;
        memcpy(out[i]->bytImageBuffer, img->data, img->size);
        out[i]->dwImageBufferSize = img->size;
        out[i]->dwImageWidth = img->width;
        out[i]->dwImageHeight = img->height;
        out[i]->imageDepth = img->depth;
        out[i]->imageFormat = img->format;
        out[i]->nScanSide = img->side;
        out[i]->imageResolution = img->resolution;
    }
    if (!d->keepImages)
        forget_images(d);
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_ClearImagesData(uint32_t deviceId)
{
    DEVICE_CALL(deviceId);
    forget_images(d);
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_GetScanCounter(uint32_t deviceId, uint32_t *counter)
{
    DEVICE_CALL(deviceId);
    if (!counter)
        RETURN(CU_NULL_POINTER);
    *counter = d->scanCounter;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_SetBWThreshold(uint32_t deviceId, uint8_t threshold)
{
    DEVICE_CALL(deviceId);
    d->bwThreshold = threshold;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_GetBWThreshold(uint32_t deviceId, uint8_t *threshold)
{
    DEVICE_CALL(deviceId);
    if (!threshold)
        RETURN(CU_NULL_POINTER);
    *threshold = d->bwThreshold;
    RETURN(CU_SUCCESS);
}

/* ---------- decoder: the licence is always refused ---------- */

#define DECODER_CALL(name, ...) \
    EXPORT uint32_t name(__VA_ARGS__) \
    { \
        uint32_t deviceId = 0; \
        pthread_mutex_lock(&lock); \
        RETURN(initialized ? CU_DECODER_NOT_SUPPORTED : CU_NOT_INITIALIZED); \
    }

DECODER_CALL(Decoder_SetAssetsPath, const char *path)
DECODER_CALL(Decoder_GeneralParam_get, const char *name, int32_t *value)
DECODER_CALL(Decoder_GeneralParam_set, const char *name, int32_t value)
DECODER_CALL(Decoder_GeneralParam_load, const char *path)
DECODER_CALL(Decoder_ExtractFieldPosition, const char *result, const char *field, void *position)
DECODER_CALL(Decoder_AddCardFromFile, uint32_t id, const char *path)
DECODER_CALL(Decoder_AddCardFromBuffer, uint32_t id, const char *buffer)
DECODER_CALL(Decoder_LoadCardsFromPath, uint32_t id, const char *path)
DECODER_CALL(Decoder_ResetCards, uint32_t id)
DECODER_CALL(Decoder_DeviceParam_get, uint32_t id, const char *name, int32_t *value)
DECODER_CALL(Decoder_DeviceParam_set, uint32_t id, const char *name, int32_t value)
DECODER_CALL(Decoder_DeviceParam_load, uint32_t id, const char *path)
DECODER_CALL(Decoder_GetLastDecode, uint32_t id, const void *data, uint32_t *size)
DECODER_CALL(Decoder_GetLastDecodeResult, uint32_t id, void *result)

/* ---------- paper ---------- */

static uint32_t move_sheet(Device *d, uint8_t movement)
{
    if (movement > FM_HOLD)
        return CU_PARAMETER_INVALID;
    if (d->paper == PAPER_NONE)
        return CU_PAPER_NOT_PRESENT;
    d->paper = movement == FM_MOVE_LEFT ? PAPER_NONE : movement == FM_MOVE_RIGHT ? PAPER_TOP : PAPER_HELD;
    return CU_SUCCESS;
}

EXPORT uint32_t Scanner_MoveForm(uint32_t deviceId, uint8_t movement)
{
    DEVICE_CALL(deviceId);
    RETURN(move_sheet(d, movement));
}

EXPORT uint32_t Scanner_Disengage(uint32_t deviceId, uint8_t movement, uint32_t timeOut)
{
    (void)timeOut;
    DEVICE_CALL(deviceId);
    RETURN(move_sheet(d, movement));
}

/* ---------- branding ---------- */

#define PRINTER_DOTS_PER_MM 8
#define SHEET_LENGTH_MM 150

/* Prints the PRN rows (one bit a dot, the printer's width a row) from yMovementDot on */
static uint32_t void_ticket(Device *d, const uint8_t *data, uint32_t size, uint32_t yMovementDot, uint8_t standing)
{
    if (!d->caps.voidPrinterWidthDots)
        return CU_PRINTER_NOT_SUPPORTED;
    if (d->paper == PAPER_NONE)
        return CU_PAPER_NOT_PRESENT;
    uint32_t rowBytes = d->caps.voidPrinterWidthDots / 8u;
    uint32_t rows = (size + rowBytes - 1) / rowBytes;
    if (!data || !size || standing > FS_HOLD_TIGHT || yMovementDot + rows > SHEET_LENGTH_MM * PRINTER_DOTS_PER_MM)
        return CU_PARAMETER_INVALID;
    d->printedLen = rows;
    stand_sheet(d, standing);
    return CU_SUCCESS;
}

EXPORT uint32_t Scanner_VoidTicket(uint32_t deviceId, const uint8_t *data, uint32_t size, uint32_t yMovementDot,
                                   uint8_t movementAfterVoid, uint32_t printDensity, uint32_t reserved)
{
    (void)printDensity; (void)reserved;
    DEVICE_CALL(deviceId);
    RETURN(void_ticket(d, data, size, yMovementDot, movementAfterVoid));
}

EXPORT uint32_t Scanner_GetVoidPrintedPaperLen(uint32_t deviceId, uint32_t *length)
{
    DEVICE_CALL(deviceId);
    if (!d->caps.voidPrinterWidthDots)
        RETURN(CU_PRINTER_NOT_SUPPORTED);
    if (!length)
        RETURN(CU_NULL_POINTER);
    *length = d->printedLen;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t ScannerLoop_VoidAfterScan(uint32_t deviceId, const uint8_t *data, uint32_t size, uint32_t yMovementDot,
                                          uint8_t movementAfterVoid, uint32_t printDensity, uint32_t reserved)
{
    (void)printDensity; (void)reserved;
    DEVICE_CALL(deviceId);
    if (!d->loop)
        RETURN(CU_DEVICE_LOOP_NOT_ACTIVE);
    RETURN(void_ticket(d, data, size, yMovementDot, movementAfterVoid));
}

/* ---------- CMC7 ---------- */

EXPORT uint32_t Scanner_GetMICRData_CMC7(uint32_t deviceId, char *buffer, uint32_t size, uint32_t *length)
{
    DEVICE_CALL(deviceId);
    if (!d->caps.bMICRDataCMC7Reader)
        RETURN(CU_DEVICE_NOT_SUPPORTED);
    if (!d->cmc7[0])
        RETURN(CU_MICR_NOT_FOUND);
    uint32_t result = copy_string(d->cmc7, buffer, size);
    if (result == CU_SUCCESS && length)
        *length = (uint32_t)strlen(d->cmc7);
    RETURN(result);
}

/* ---------- settings ---------- */

EXPORT uint32_t Scanner_GetUltrasonicParameters(uint32_t deviceId, UltrasonicParametersStruct *p)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    *p = d->ultrasonic;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_SetUltrasonicParameters(uint32_t deviceId, const UltrasonicParametersStruct *p)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    d->ultrasonic.bPeakFilter = p->bPeakFilter;
    d->ultrasonic.bADCThreshold = p->bADCThreshold;
    d->ultrasonic.bSpaceThreshold = p->bSpaceThreshold;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_SetLedBar(uint32_t deviceId, const LedBarSettingStruct *p)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    if (!d->caps.bLedBarPresent)
        RETURN(CU_DEVICE_NOT_SUPPORTED);
    if (p->dwLedChannel == 0 || p->dwLedChannel > 15 || p->ledLight == 3 || p->ledLight > 4)
        RETURN(CU_PARAMETER_INVALID);
    if (!d->caps.bRGBLedBar && (p->RGB_Led_RedValue || p->RGB_Led_GreenValue || p->RGB_Led_BlueValue))
        RETURN(CU_PARAMETER_INVALID);
    d->led = *p;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_SetCropParameters(uint32_t deviceId, const CropParametersStruct *p)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    if (p->cropPrecision > 3)
        RETURN(CU_PARAMETER_INVALID);
    d->crop = *p;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_GetCropParameters(uint32_t deviceId, CropParametersStruct *p)
{
    DEVICE_CALL(deviceId);
    if (!p)
        RETURN(CU_NULL_POINTER);
    *p = d->crop;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_SetRejectMargins(uint32_t deviceId, uint8_t left, uint8_t right)
{
    DEVICE_CALL(deviceId);
    d->rejectLeft = left;
    d->rejectRight = right;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_SetNVParameter(uint32_t deviceId, uint16_t parameterId, uint32_t value)
{
    DEVICE_CALL(deviceId);
    if (parameterId >= sizeof d->nvParams / sizeof d->nvParams[0])
        RETURN(CU_PARAMETER_INVALID);
    d->nvParams[parameterId] = value;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t Scanner_Calibrate(uint32_t deviceId)
{
    DEVICE_CALL(deviceId);
    if (d->loop)
        RETURN(CU_DEVICE_LOOP_ACTIVE);
    d->calibrated = 1;
    RETURN(CU_SUCCESS);
}

static uint32_t reset(uint32_t deviceId, const char *function)
{
    Device *d = NULL;
    pthread_mutex_lock(&lock);
    uint32_t result = device_check(deviceId, &d);
    if (result == CU_SUCCESS) {
        device_defaults(d);
        d->paper = PAPER_NONE;
        d->cmc7[0] = 0;
    }
    done(function, deviceId, result);
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT uint32_t HardwareReset(uint32_t deviceId) { return reset(deviceId, __func__); }
EXPORT uint32_t HardwareResetRT(uint32_t deviceId) { return reset(deviceId, __func__); }

/* ---------- firmware ---------- */

EXPORT uint32_t UpdateFirmware(uint32_t deviceId, const char *path, uint32_t checkValidity)
{
    DEVICE_CALL(deviceId);
    if (!path)
        RETURN(CU_NULL_POINTER);
    if (d->loop)
        RETURN(CU_DEVICE_LOOP_ACTIVE);
    char file[1024];
    struct stat st;
    if (stat(path, &st) != 0)
        RETURN(CU_FILE_READ);
    if (S_ISDIR(st.st_mode)) {
        /* the first regular file of the folder, by name */
        struct dirent **names;
        int n = scandir(path, &names, NULL, alphasort);
        file[0] = 0;
        for (int i = 0; i < n; i++) {
            char candidate[1024];
            snprintf(candidate, sizeof candidate, "%s/%s", path, names[i]->d_name);
            if (!file[0] && names[i]->d_name[0] != '.' && stat(candidate, &st) == 0 && S_ISREG(st.st_mode))
                snprintf(file, sizeof file, "%s", candidate);
            free(names[i]);
        }
        if (n >= 0)
            free(names);
        if (!file[0])
            RETURN(CU_FILE_READ);
    } else {
        snprintf(file, sizeof file, "%s", path);
    }
    FILE *f = fopen(file, "rb");
    if (!f)
        RETURN(CU_FILE_READ);
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fclose(f);
    if (checkValidity && size <= 0)
        RETURN(CU_DEVICE_UPGRADE_ERROR);
    const char *name = strrchr(file, '/');
    snprintf(d->firmware, sizeof d->firmware, "%s", name ? name + 1 : file);
    RETURN(CU_SUCCESS);
}

/* ---------- scan loop ---------- */

EXPORT uint32_t ScannerLoop_Param_get(sCHLoopParams *p)
{
    uint32_t deviceId = 0;
    pthread_mutex_lock(&lock);
    if (!initialized)
        RETURN(CU_NOT_INITIALIZED);
    if (!p)
        RETURN(CU_NULL_POINTER);
    p->polling_status_time_ms = loopParams.polling_status_time_ms;
    p->paper_min_time_free_ms = loopParams.paper_min_time_free_ms;
    p->paper_min_time_cover_ms = loopParams.paper_min_time_cover_ms;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t ScannerLoop_Param_set(const sCHLoopParams *p)
{
    uint32_t deviceId = 0;
    pthread_mutex_lock(&lock);
    if (!initialized)
        RETURN(CU_NOT_INITIALIZED);
    if (!p)
        RETURN(CU_NULL_POINTER);
    loopParams.polling_status_time_ms = p->polling_status_time_ms;
    loopParams.paper_min_time_free_ms = p->paper_min_time_free_ms;
    loopParams.paper_min_time_cover_ms = p->paper_min_time_cover_ms;
    RETURN(CU_SUCCESS);
}

static void sleep_ms(uint32_t ms)
{
    struct timespec ts = { ms / 1000, (long)(ms % 1000) * 1000000L };
    nanosleep(&ts, NULL);
}

/* Waits ms in polling steps; returns 0 when the loop was stopped meanwhile */
static int loop_wait(Loop *loop, uint32_t ms, uint32_t poll)
{
    for (uint32_t waited = 0;; waited += poll) {
        pthread_mutex_lock(&lock);
        int stop = loop->stop;
        pthread_mutex_unlock(&lock);
        if (stop)
            return 0;
        if (waited >= ms)
            return 1;
        sleep_ms(poll);
    }
}

static void apply_loop_move(Device *d, uint32_t move, int *takeBack)
{
    if (move == MOVE_EJECT) {
        d->paper = PAPER_NONE;
    } else if (move == MOVE_RETRACT) {
        d->paper = PAPER_TOP;
        *takeBack = 1;
    }
}

static void *loop_thread(void *arg)
{
    Loop *loop = arg;
    Device *d = loop->device;
    uint32_t id = d->id;
    const char *env = getenv("CUCHAMELEON_LOOP_SHEETS");
    int sheets = env ? atoi(env) : 2, fed = 0, takeBack = 0;
    sCHDeviceHwStatus hw;
    memset(&hw, 0, sizeof hw);

    pthread_mutex_lock(&lock);
    uint32_t poll = loopParams.polling_status_time_ms ? loopParams.polling_status_time_ms : 1;
    uint32_t coverMs = loopParams.paper_min_time_cover_ms, freeMs = loopParams.paper_min_time_free_ms;
    int stop = loop->stop;
    pthread_mutex_unlock(&lock);
    if (!stop)
        loop->statusCb(id, &hw);

    while (loop_wait(loop, 0, poll)) {
        pthread_mutex_lock(&lock);
        int paper = d->paper;
        pthread_mutex_unlock(&lock);
        if (takeBack) {
            /* the sheet waits at the top until the user takes it */
            takeBack = 0;
            if (!loop_wait(loop, freeMs, poll))
                break;
            pthread_mutex_lock(&lock);
            d->paper = PAPER_NONE;
            stop = loop->stop;
            pthread_mutex_unlock(&lock);
            uint32_t status = PAPER_NOT_PRESENT, mode = 0;
            if (!stop)
                loop->paperCb(id, &status, &mode);
            continue;
        }
        if (paper != PAPER_NONE || fed >= sheets) {
            sleep_ms(poll);
            continue;
        }
        if (!loop_wait(loop, coverMs, poll))
            break;
        pthread_mutex_lock(&lock);
        d->sheetNo++;
        d->paper = PAPER_TOP;
        fed++;
        stop = loop->stop;
        pthread_mutex_unlock(&lock);
        uint32_t status = PAPER_PRESENT, mode = 0;
        if (stop)
            break;
        loop->paperCb(id, &status, &mode);
        if (mode != SCAN_MODE_SCAN) {
            takeBack = 1;
            continue;
        }
        pthread_mutex_lock(&lock);
        d->paper = PAPER_HELD;
        uint32_t result = scan_sheet(d, &loop->params);
        done("ScannerLoop scan", id, result);
        stop = loop->stop;
        pthread_mutex_unlock(&lock);
        uint32_t move = MOVE_EJECT;
        if (stop)
            break;
        loop->scanCb(id, &hw, result, &move);
        pthread_mutex_lock(&lock);
        if (!loop->stop && d->paper != PAPER_NONE)
            apply_loop_move(d, move, &takeBack);
        pthread_mutex_unlock(&lock);
    }
    free(loop);
    return NULL;
}

EXPORT uint32_t ScannerLoop_Start(uint32_t deviceId, const ScanParametersStruct *p, PaperCallback paperCb,
                                  ScanCallback scanCb, StatusCallback statusCb)
{
    DEVICE_CALL(deviceId);
    if (!p || !paperCb || !scanCb || !statusCb)
        RETURN(CU_NULL_POINTER);
    if (d->loop)
        RETURN(CU_DEVICE_LOOP_ACTIVE);
    uint32_t check = check_parameters(d, p);
    if (check != CU_SUCCESS)
        RETURN(check);
    /* as for a single scan, a sheet still in the device is taken out first */
    d->paper = PAPER_NONE;
    Loop *loop = calloc(1, sizeof *loop);
    *loop = (Loop){ d, *p, paperCb, scanCb, statusCb, 0 };
    pthread_t thread;
    if (pthread_create(&thread, NULL, loop_thread, loop) != 0) {
        free(loop);
        RETURN(CU_PARAMETER_INVALID);
    }
    pthread_detach(thread);
    d->loop = loop;
    RETURN(CU_SUCCESS);
}

EXPORT uint32_t ScannerLoop_MoveAfterScan(uint32_t deviceId, uint32_t moveMode)
{
    DEVICE_CALL(deviceId);
    if (!d->loop)
        RETURN(CU_DEVICE_LOOP_NOT_ACTIVE);
    if (moveMode > MOVE_WAIT)
        RETURN(CU_PARAMETER_INVALID);
    if (d->paper == PAPER_NONE)
        RETURN(CU_PAPER_NOT_PRESENT);
    if (moveMode == MOVE_EJECT)
        d->paper = PAPER_NONE;
    else if (moveMode == MOVE_RETRACT)
        d->paper = PAPER_TOP;
    RETURN(CU_SUCCESS);
}

/* Signals the loop thread and returns at once: the caller's callbacks may be waiting on it */
EXPORT uint32_t ScannerLoop_Stop(uint32_t deviceId)
{
    DEVICE_CALL(deviceId);
    if (!d->loop)
        RETURN(CU_DEVICE_LOOP_NOT_ACTIVE);
    d->loop->stop = 1;
    d->loop = NULL;
    RETURN(CU_SUCCESS);
}
