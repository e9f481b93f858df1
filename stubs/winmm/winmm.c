/* Stand-in for the multimedia file (mmio) functions of Windows' winmm.dll, which Linux lacks: only
   those the WAV reader (WaveReader) calls. It really reads RIFF files, through stdio: mmioOpen opens read-only
   (no MMIOINFO, no I/O procedures), mmioDescend finds a RIFF form (MMIO_FINDRIFF) or a chunk by id
   (MMIO_FINDCHUNK) from the current position, mmioAscend leaves a chunk. Strings arrive as UTF-8
   under Mono; LONG, UINT and MMRESULT are 32-bit; FOURCCs are little-endian (first char low). */
#include <stdio.h>
#include <stdint.h>
#include <limits.h>

#define MMIO_FINDCHUNK 0x10
#define MMIO_FINDRIFF 0x20
#define MMIOERR_CANNOTSEEK 263
#define MMIOERR_CHUNKNOTFOUND 265
#define FCC(a, b, c, d) ((uint32_t)(a) | (uint32_t)(b) << 8 | (uint32_t)(c) << 16 | (uint32_t)(d) << 24)

typedef struct { uint32_t ckid, cksize, fccType, dwDataOffset, dwFlags; } MMCKINFO;

void *mmioOpen(const char *path, void *info, int32_t flags)
{
	return fopen(path, "rb");
}

int32_t mmioClose(void *h, int32_t flags)
{
	fclose((FILE *)h);
	return 0;
}

int32_t mmioSeek(void *h, int32_t offset, int32_t origin)
{
	static const int whence[] = { SEEK_SET, SEEK_CUR, SEEK_END };
	if (origin < 0 || origin > 2 || fseek((FILE *)h, offset, whence[origin]) != 0)
		return -1;
	return (int32_t)ftell((FILE *)h);
}

int32_t mmioRead(void *h, void *buffer, int32_t cch)
{
	size_t got;
	if (cch < 0)
		return -1;
	got = fread(buffer, 1, (size_t)cch, (FILE *)h);
	return ferror((FILE *)h) ? -1 : (int32_t)got;
}

/* The first four characters, padded with spaces. */
uint32_t mmioStringToFOURCC(const char *s, uint32_t flags)
{
	uint32_t fcc = 0;
	int i;
	for (i = 0; i < 4; i++)
		fcc |= (uint32_t)(unsigned char)(s && *s ? *s++ : ' ') << (8 * i);
	return fcc;
}

/* Scans the chunks from the current position (within the parent's data, if one is given, except
   for MMIO_FINDRIFF), skipping each non-matching chunk with its pad byte. On a match it fills ck
   and leaves the position at the chunk's data (past the form or list type for RIFF and LIST). */
int32_t mmioDescend(void *h, MMCKINFO *ck, const MMCKINFO *parent, uint32_t flags)
{
	FILE *f = h;
	long end = parent && !(flags & MMIO_FINDRIFF) ? (long)parent->dwDataOffset + parent->cksize : LONG_MAX;
	uint32_t head[3];
	for (;;)
	{
		long at = ftell(f);
		int list, found;
		if (at < 0 || at + 8 > end || fread(head, 4, 2, f) != 2)
			return MMIOERR_CHUNKNOTFOUND;
		list = head[0] == FCC('R', 'I', 'F', 'F') || head[0] == FCC('L', 'I', 'S', 'T');
		if (list && fread(&head[2], 4, 1, f) != 1)
			return MMIOERR_CHUNKNOTFOUND;
		if (flags & MMIO_FINDRIFF)
			found = head[0] == FCC('R', 'I', 'F', 'F') && head[2] == ck->fccType;
		else
			found = !(flags & MMIO_FINDCHUNK) || head[0] == ck->ckid;
		if (found)
		{
			ck->ckid = head[0];
			ck->cksize = head[1];
			if (list)
				ck->fccType = head[2];
			ck->dwDataOffset = (uint32_t)(at + 8);
			ck->dwFlags = 0;
			return 0;
		}
		if (fseek(f, at + 8 + head[1] + (head[1] & 1), SEEK_SET) != 0)
			return MMIOERR_CHUNKNOTFOUND;
	}
}

/* Moves past the end of the chunk and its pad byte. */
int32_t mmioAscend(void *h, MMCKINFO *ck, uint32_t flags)
{
	long end = (long)ck->dwDataOffset + ck->cksize + (ck->cksize & 1);
	return fseek((FILE *)h, end, SEEK_SET) == 0 ? 0 : MMIOERR_CANNOTSEEK;
}
