/* Stand-in for MorphSupport.dll, the native audio engine (a renderer and a device, not rebuilt
   here), loaded by Mono for DllImport("MorphSupport.dll"). It morphs no voice: it keeps what it is
   given and reports it back.
   - Device lists of its own: each entry is a 16-byte GUID followed by a pointer to a NUL-terminated
     UTF-8 name (entry size 16 + sizeof(void*)); the lists belong to the library.
   - Engine state: devices, settings, running (between Start and ShutDownMorphEngine), pitch,
     timbre, EQ, post effects, volumes.
   - Playback is silent but lasts as long as the sound: raw buffers count as 44.1 kHz 16-bit mono,
     files by their WAV header. A sound effect calls its callback when it ends, unless another one starts first.
   - The microphone is the WAV file named by MORPH_MIC_WAV, read in real time in 20 ms blocks;
     StartRecordFromMic writes what it hears to a WAV file and the level is the last block's peak.
   - There is no keyboard: the extra export StubPressKey(keyCode, shift, control) is the
     stand-in's keyboard. It presses and releases a key, calling back every registered key that
     matches, and returns how many matched.
   - Learning moves a preset's pitch towards the ratio of the target's and the source's
     zero-crossing rates over a fixed number of iterations.
   - OffsetRender copies a segment of the source WAV, scaled by the volume, to the target WAV.
   Each state change is appended as a line "<Function> <args>" to the file named by
   MORPH_ENGINE_LOG when it is set. Exports are cdecl, strings arrive as UTF-16, BOOL is int32_t. */
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define PATH 4096
#define ITERATIONS 10

typedef int32_t BOOL32;
typedef struct { uint8_t b[16]; } guid_t;
typedef struct { guid_t id; const char *name; } device_t;
typedef struct {
	float overallMorph, vowelMorph, consonantMorph, pitch, loPitch, hiPitch;
	int32_t pitchOrder, morphEnabled, morphFilter, smoothOctaves, smoothPitch;
} morph_data_t;
typedef struct { int32_t keyCode, shift, control; } key_data_t;
typedef struct {
	int32_t effectType;
	float decayTime, delayTime, distortionLevel, dryLevel, mix, reverbFactor, wetLevel;
	BOOL32 on, playBackground;
} post_effect_data_t;
typedef void (*key_callback_t)(int32_t index, int32_t press);
typedef void (*done_callback_t)(void);
typedef struct { uint16_t format, channels; uint32_t rate, byteRate; uint16_t blockAlign, bits; } wavfmt_t;

#define G(n) { { n, 0, 0, 0, 0, 0, 0, 0x40, 0x80, 0, 0, 0, 0, 0, 0, n } }
static device_t captureDevices[] = { { G(0x11), "Microphone" }, { G(0x12), "Line In" } };
static device_t playbackDevices[] = { { G(0x21), "Speakers" }, { G(0x22), "Headphones" } };

static struct {
	guid_t capture, playback;
	morph_data_t settings;
	BOOL32 firstOption, secondOption, initialised, running, muted, fullDuplex;
	float level, pitch, timbre, timbreStrength, eq[32];
	int32_t firstValue, secondValue, threshold, eqCount, effectCount;
	post_effect_data_t effects[32];
	double fxVolume, asyncEnd;
} engine;

static struct { int32_t id; key_data_t key; key_callback_t callback; } keys[64];
static int keyCount;

static void note(const char *format, ...)
{
	const char *log = getenv("MORPH_ENGINE_LOG");
	FILE *f;
	va_list ap;
	if (log == NULL || *log == '\0' || (f = fopen(log, "a")) == NULL)
		return;
	va_start(ap, format);
	vfprintf(f, format, ap);
	va_end(ap);
	fputc('\n', f);
	fclose(f);
}

static char *utf8(const uint16_t *w, char *out)
{
	size_t n = 0;
	for (; w != NULL && *w && n + 5 < PATH; w++) {
		uint32_t c = *w;
		if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
		if (c < 0x80)
			out[n++] = c;
		else {
			int more = c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
			out[n++] = ((0xFF00 >> (more + 1)) & 0xFF) | (c >> (6 * more));
			while (more-- > 0)
				out[n++] = 0x80 | ((c >> (6 * more)) & 63);
		}
	}
	out[n] = '\0';
	return out;
}

static char *guidText(guid_t g, char *out)
{
	const uint8_t *b = g.b;
	sprintf(out, "%02x%02x%02x%02x-%02x%02x-%02x%02x-%02x%02x-%02x%02x%02x%02x%02x%02x", b[3], b[2], b[1],
		b[0], b[5], b[4], b[7], b[6], b[8], b[9], b[10], b[11], b[12], b[13], b[14], b[15]);
	return out;
}

static char *morphDataText(const morph_data_t *s, char *out)
{
	sprintf(out, "%g %g %g %g %g %g %d %d %d %d %d", s->overallMorph, s->vowelMorph, s->consonantMorph,
		s->pitch, s->loPitch, s->hiPitch, s->pitchOrder, s->morphEnabled, s->morphFilter,
		s->smoothOctaves, s->smoothPitch);
	return out;
}

static double now(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec + t.tv_nsec / 1e9;
}

static void sleepMs(int ms)
{
	struct timespec t = { 0, ms * 1000000L };
	nanosleep(&t, NULL);
}

/* Opens a PCM WAV file positioned at its samples, with its format and data length. */
static FILE *wavOpen(const char *path, wavfmt_t *fmt, uint32_t *length)
{
	FILE *f = fopen(path, "rb");
	char id[12];
	uint32_t size;
	int haveFormat = 0;
	if (f == NULL)
		return NULL;
	if (fread(id, 1, 12, f) == 12 && memcmp(id, "RIFF", 4) == 0 && memcmp(id + 8, "WAVE", 4) == 0)
		while (fread(id, 1, 4, f) == 4 && fread(&size, 4, 1, f) == 1) {
			if (memcmp(id, "fmt ", 4) == 0 && size >= 16 && fread(fmt, 16, 1, f) == 1) {
				haveFormat = fmt->format == 1 && fmt->blockAlign > 0;
				size -= 16;
			} else if (memcmp(id, "data", 4) == 0 && haveFormat) {
				*length = size;
				return f;
			}
			fseek(f, size + (size & 1), SEEK_CUR);
		}
	fclose(f);
	return NULL;
}

static void wavHeader(FILE *f, const wavfmt_t *fmt, uint32_t length)
{
	uint32_t riff = 36 + length, fmtSize = 16;
	rewind(f);
	fwrite("RIFF", 1, 4, f);
	fwrite(&riff, 4, 1, f);
	fwrite("WAVEfmt ", 1, 8, f);
	fwrite(&fmtSize, 4, 1, f);
	fwrite(fmt, 16, 1, f);
	fwrite("data", 1, 4, f);
	fwrite(&length, 4, 1, f);
}

/* Peak of a block, 0..1, from the top 16 bits of each sample (8-bit samples are unsigned). */
static float peak(const uint8_t *p, size_t n, int bits)
{
	size_t i, step = bits / 8;
	float top = 0, v;
	for (i = 0; step > 0 && i + step <= n; i += step) {
		v = step == 1 ? (p[i] - 128) / 128.0f : (int16_t)(p[i + step - 2] | p[i + step - 1] << 8) / 32768.0f;
		if (fabsf(v) > top)
			top = fabsf(v);
	}
	return top;
}

static void scale(uint8_t *p, size_t n, int bits, float volume)
{
	size_t i;
	float v;
	for (i = 0; bits == 16 && i + 1 < n; i += 2) {
		v = (int16_t)(p[i] | p[i + 1] << 8) * volume;
		int16_t s = v > 32767 ? 32767 : v < -32768 ? -32768 : (int16_t)v;
		p[i] = (uint16_t)s & 255;
		p[i + 1] = (uint16_t)s >> 8;
	}
	for (i = 0; bits == 8 && i < n; i++) {
		v = (p[i] - 128) * volume + 128;
		p[i] = v > 255 ? 255 : v < 0 ? 0 : (uint8_t)v;
	}
}

/* ---- device lists ---- */

void GetCaptureDevices(device_t **devices, int32_t *count)
{
	*devices = captureDevices;
	*count = 2;
}

void GetAudioCaptureDrivers(BOOL32 flag, device_t **drivers, int32_t *count)
{
	GetCaptureDevices(drivers, count);
}

void GetWDMAudioCaptureDrivers(device_t **drivers, int32_t *count)
{
	GetCaptureDevices(drivers, count);
}

void GetPlaybackDevices(device_t **devices, int32_t *count)
{
	*devices = playbackDevices;
	*count = 2;
}

void GetPlaybackDrivers(BOOL32 flag, device_t **drivers, int32_t *count)
{
	GetPlaybackDevices(drivers, count);
}

/* ---- engine ---- */

void InitializeMorphEngine(void *handle, guid_t capture, guid_t playback, const morph_data_t *settings,
	BOOL32 firstOption, BOOL32 secondOption, float level, int32_t firstValue, int32_t secondValue)
{
	char a[40], b[40], s[200];
	engine.capture = capture;
	engine.playback = playback;
	engine.settings = *settings;
	engine.firstOption = firstOption;
	engine.secondOption = secondOption;
	engine.level = level;
	engine.firstValue = firstValue;
	engine.secondValue = secondValue;
	engine.initialised = 1;
	note("InitializeMorphEngine %s %s %s %d %d %g %d %d", guidText(capture, a), guidText(playback, b),
		morphDataText(settings, s), firstOption, secondOption, level, firstValue, secondValue);
}

void ShutDownMorphEngine(void)
{
	engine.initialised = engine.running = 0;
	note("ShutDownMorphEngine");
}

void Start(void)
{
	engine.running = engine.initialised;
	note("Start");
}

BOOL32 IsRunning(void)
{
	return engine.running;
}

void MuteMic(BOOL32 mute)
{
	engine.muted = mute;
	note("MuteMic %d", mute);
}

void MorphThreshold(int32_t threshold)
{
	engine.threshold = threshold;
	note("MorphThreshold %d", threshold);
}

void SetFullDuplex(BOOL32 fullDuplex)
{
	engine.fullDuplex = fullDuplex;
	note("SetFullDuplex %d", fullDuplex);
}

void ChangePitch(float pitch)
{
	engine.pitch = pitch;
	note("ChangePitch %g", pitch);
}

void ChangeTimbre(float timbre, float strength)
{
	engine.timbre = timbre;
	engine.timbreStrength = strength;
	note("ChangeTimbre %g %g", timbre, strength);
}

void ChangeEQ(const float *bands, int32_t count)
{
	char text[32 * 16] = "";
	int i;
	engine.eqCount = count < 32 ? count : 32;
	for (i = 0; i < engine.eqCount; i++)
		sprintf(text + strlen(text), " %g", engine.eq[i] = bands[i]);
	note("ChangeEQ %d%s", count, text);
}

void GetCurrentValues(float *pitch, float *timbre)
{
	*pitch = engine.pitch;
	*timbre = engine.timbre;
}

void ClearPostEffectsList(void)
{
	engine.effectCount = 0;
	note("ClearPostEffectsList");
}

void AddPostEffect(const post_effect_data_t *e)
{
	if (engine.effectCount < 32)
		engine.effects[engine.effectCount++] = *e;
	note("AddPostEffect %d %g %g %g %g %g %g %g %d %d", e->effectType, e->decayTime, e->delayTime,
		e->distortionLevel, e->dryLevel, e->mix, e->reverbFactor, e->wetLevel, e->on, e->playBackground);
}

void FXAdjustVolume(double volume)
{
	engine.fxVolume = volume;
	note("FXAdjustVolume %g", volume);
}

/* ---- hot keys ---- */

void SetKeyCallback(void *handle, int32_t id, const key_data_t *key, key_callback_t callback)
{
	int i = 0;
	while (i < keyCount && keys[i].id != id)
		i++;
	if (i == 64)
		return;
	keys[i].id = id;
	keys[i].key = *key;
	keys[i].callback = callback;
	if (i == keyCount)
		keyCount++;
	note("SetKeyCallback %d %d %d %d", id, key->keyCode, key->shift, key->control);
}

void ClearWatchKeys(void)
{
	keyCount = 0;
	note("ClearWatchKeys");
}

int32_t StubPressKey(int32_t keyCode, int32_t shift, int32_t control)
{
	int32_t ids[64];
	key_callback_t callbacks[64];
	int i, n = 0;
	for (i = 0; i < keyCount; i++)
		if (keys[i].key.keyCode == keyCode && !keys[i].key.shift == !shift && !keys[i].key.control == !control) {
			ids[n] = keys[i].id;
			callbacks[n++] = keys[i].callback;
		}
	for (i = 0; i < n; i++) {
		callbacks[i](ids[i], 1);
		callbacks[i](ids[i], 0);
	}
	return n;
}

/* ---- playback ---- */

static void playFor(double seconds)
{
	if (now() + seconds > engine.asyncEnd)
		engine.asyncEnd = now() + seconds;
}

void PlayBufferAsync(void *handle, guid_t device, const uint8_t *buffer, int32_t length, double volume)
{
	char g[40];
	playFor(length / 88200.0);
	note("PlayBufferAsync %s %d %g", guidText(device, g), length, volume);
}

void PlayFileAsync(void *handle, guid_t device, const uint16_t *fileName, int32_t firstValue,
	int32_t secondValue, double volume)
{
	char g[40], path[PATH];
	wavfmt_t fmt;
	uint32_t length;
	FILE *f = wavOpen(utf8(fileName, path), &fmt, &length);
	if (f != NULL) {
		playFor((double)length / fmt.byteRate);
		fclose(f);
	}
	note("PlayFileAsync %s %s %d %d %g", guidText(device, g), path, firstValue, secondValue, volume);
}

void StopAllAsync(void)
{
	engine.asyncEnd = 0;
	note("StopAllAsync");
}

BOOL32 IsPlayingAsync(void)
{
	return now() < engine.asyncEnd;
}

static volatile int effectRun;
typedef struct { int run; double seconds; BOOL32 loop; done_callback_t done; } effect_t;

static void *playEffect(void *arg)
{
	effect_t e = *(effect_t *)arg;
	double end;
	free(arg);
	do {
		end = now() + e.seconds;
		do
			sleepMs(10);
		while (now() < end && e.run == effectRun);
	} while (e.loop && e.run == effectRun);
	if (e.run == effectRun && e.done != NULL)
		e.done();
	return NULL;
}

void PlaySoundEffect(const uint8_t *buffer, int32_t length, BOOL32 loop, done_callback_t callback)
{
	effect_t *e = malloc(sizeof *e);
	pthread_t thread;
	e->run = ++effectRun;
	e->seconds = length / 88200.0;
	e->loop = loop;
	e->done = callback;
	if (pthread_create(&thread, NULL, playEffect, e) == 0)
		pthread_detach(thread);
	note("PlaySoundEffect %d %d", length, loop);
}

/* ---- microphone ---- */

static struct {
	pthread_t thread;
	int started;
	volatile int stop;
	volatile float level;
	FILE *in, *out;
	wavfmt_t fmt;
	uint32_t left, written;
} mic;

static void *record(void *arg)
{
	size_t size = (mic.fmt.byteRate / 50 / mic.fmt.blockAlign + 1) * mic.fmt.blockAlign, n;
	uint8_t *block = malloc(size);
	while (!mic.stop && mic.left > 0) {
		n = fread(block, 1, size < mic.left ? size : mic.left, mic.in);
		n -= n % mic.fmt.blockAlign;
		if (n == 0)
			break;
		fwrite(block, 1, n, mic.out);
		mic.left -= n;
		mic.written += n;
		mic.level = peak(block, n, mic.fmt.bits);
		sleepMs(20);
	}
	wavHeader(mic.out, &mic.fmt, mic.written);
	fclose(mic.out);
	fclose(mic.in);
	free(block);
	mic.level = 0;
	return NULL;
}

static void stopMic(void)
{
	if (mic.started) {
		mic.stop = 1;
		pthread_join(mic.thread, NULL);
		mic.started = 0;
	}
}

int32_t StartRecordFromMic(const uint16_t *fileName, guid_t device, const morph_data_t *settings, int32_t seconds,
	BOOL32 flag, float sampleRate, int32_t bits, int32_t channels)
{
	const char *source = getenv("MORPH_MIC_WAV");
	char path[PATH], g[40], s[200];
	uint32_t length;
	stopMic();
	note("StartRecordFromMic %s %s %s %d %d %g %d %d", utf8(fileName, path), guidText(device, g),
		morphDataText(settings, s), seconds, flag, sampleRate, bits, channels);
	if (source == NULL || (mic.in = wavOpen(source, &mic.fmt, &length)) == NULL)
		return 1;
	if ((mic.out = fopen(path, "wb")) == NULL) {
		fclose(mic.in);
		return 2;
	}
	wavHeader(mic.out, &mic.fmt, 0);
	mic.left = length;
	if (seconds > 0 && (uint64_t)seconds * mic.fmt.byteRate < length)
		mic.left = seconds * mic.fmt.byteRate / mic.fmt.blockAlign * mic.fmt.blockAlign;
	mic.written = 0;
	mic.stop = 0;
	mic.started = pthread_create(&mic.thread, NULL, record, NULL) == 0;
	return mic.started ? 0 : 3;
}

void StopRecordFromMic(void)
{
	stopMic();
	note("StopRecordFromMic");
}

float GetCurrentRecordFromMicVolume(void)
{
	return mic.level;
}

/* ---- learning ---- */

static struct { double source, target; morph_data_t settings; int32_t iteration; } learning;

/* Zero crossings per sample of 16-bit mono samples. */
static double crossings(const uint8_t *buffer, int32_t length)
{
	const int16_t *s = (const int16_t *)buffer;
	int32_t i, n = length / 2, c = 0;
	for (i = 1; i < n; i++)
		c += (s[i - 1] < 0) != (s[i] < 0);
	return n > 1 ? (double)c / (n - 1) : 0;
}

static void preset(morph_data_t *out)
{
	double ratio = learning.source > 0 && learning.target > 0 ? learning.target / learning.source : 1;
	*out = learning.settings;
	out->overallMorph = 1;
	out->morphEnabled = 1;
	out->pitch = 1 + (ratio - 1) * learning.iteration / ITERATIONS;
}

BOOL32 StartLearning(const uint8_t *source, int32_t sourceLength, const morph_data_t *settings, const uint8_t *target,
	int32_t targetLength, void *handle)
{
	char s[200];
	learning.source = crossings(source, sourceLength);
	learning.target = crossings(target, targetLength);
	learning.settings = *settings;
	learning.iteration = 0;
	note("StartLearning %d %s %d", sourceLength, morphDataText(settings, s), targetLength);
	return 1;
}

BOOL32 StartLearning2(const uint8_t *source, int32_t sourceLength, const morph_data_t *settings)
{
	char s[200];
	learning.source = crossings(source, sourceLength);
	learning.settings = *settings;
	learning.iteration = 0;
	note("StartLearning2 %d %s", sourceLength, morphDataText(settings, s));
	return 1;
}

BOOL32 DoIteration(void *state)
{
	if (learning.iteration >= ITERATIONS)
		return 0;
	note("DoIteration %d", ++learning.iteration);
	return 1;
}

void GetLearningPreset(void *state, morph_data_t *settings)
{
	char s[200];
	preset(settings);
	note("GetLearningPreset %s", morphDataText(settings, s));
}

void FreePresetLearning(void *state)
{
	learning.iteration = 0;
	note("FreePresetLearning");
}

/* ---- OffsetRender ---- */

typedef struct { morph_data_t voice; float volume; char source[PATH], target[PATH]; int64_t position; } renderer_t;

void *OffsetRenderInit(void)
{
	renderer_t *r = calloc(1, sizeof *r);
	r->volume = 1;
	note("OffsetRenderInit");
	return r;
}

void OffsetRenderClose(renderer_t *r)
{
	free(r);
	note("OffsetRenderClose");
}

int64_t OffsetRenderGetCurrentPosition(renderer_t *r)
{
	return r->position;
}

int64_t OffsetRenderSetVolume(renderer_t *r, float volume)
{
	r->volume = volume;
	note("OffsetRenderSetVolume %g", volume);
	return 0;
}

BOOL32 OffsetRenderSetVoice(renderer_t *r, const morph_data_t *voice)
{
	char s[200];
	r->voice = *voice;
	note("OffsetRenderSetVoice %s", morphDataText(voice, s));
	return 1;
}

void OffsetRenderInitRenderToFile(renderer_t *r, const uint16_t *sourceFile, const uint16_t *targetFile,
	const uint16_t *formatName, const uint16_t *formatOptions, int32_t sampleRate, int32_t channels,
	int32_t bitsPerSample, int32_t bitRate, int32_t quality, int32_t flags)
{
	char name[PATH], options[PATH];
	r->position = 0;
	note("OffsetRenderInitRenderToFile %s %s %s %s %d %d %d %d %d %d", utf8(sourceFile, r->source),
		utf8(targetFile, r->target), utf8(formatName, name), utf8(formatOptions, options), sampleRate,
		channels, bitsPerSample, bitRate, quality, flags);
}

void OffsetRenderSegment(renderer_t *r, const uint16_t *file, int64_t start, int64_t end, BOOL32 flag,
	done_callback_t callback)
{
	char path[PATH];
	wavfmt_t fmt;
	uint32_t length;
	FILE *in = wavOpen(r->source, &fmt, &length), *out;
	note("OffsetRenderSegment %s %lld %lld %d", utf8(file, path), (long long)start, (long long)end, flag);
	if (in != NULL) {
		if (end > length / fmt.blockAlign)
			end = length / fmt.blockAlign;
		if (start < 0)
			start = 0;
		if (end > start && (out = fopen(r->target, "wb")) != NULL) {
			size_t n = (end - start) * fmt.blockAlign;
			uint8_t *data = malloc(n);
			fseek(in, start * fmt.blockAlign, SEEK_CUR);
			n = fread(data, 1, n, in);
			n -= n % fmt.blockAlign;
			scale(data, n, fmt.bits, r->volume);
			wavHeader(out, &fmt, n);
			fwrite(data, 1, n, out);
			fclose(out);
			free(data);
			r->position = start + n / fmt.blockAlign;
		}
		fclose(in);
	}
	if (callback != NULL)
		callback();
}
