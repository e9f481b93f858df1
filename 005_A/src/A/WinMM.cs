using System;
using System.Runtime.InteropServices;

namespace A
{

    /// <summary>
    /// Holds only constants, winmm entry points and their structures.
    /// </summary>
    internal class WinMM
    {
        /* mmioSeek origins */
        public const int SEEK_SET = 0;
        public const int SEEK_CUR = 1;
        public const int SEEK_END = 2;

        /*
         * mmioDescend and mmioCreateChunk flags
         */
        public const int MMIO_FINDCHUNK = 0x00000010;  /* used with mmioDescend to search for chunk */
    	/// <summary>
    	/// MMIO_FINDRIFF and MMIO_CREATERIFF share 0x20; which one it means depends on whether it
    	/// is passed to mmioDescend or mmioCreateChunk.
    	/// </summary>
    	public const int MMIO_FINDRIFF =  0x00000020;  /* used with mmioDescend to search for RIFF chunk */
    	public const int MMIO_CREATERIFF = 0x00000020;  /* used with mmioCreateChunk to create RIFF chunk */

        /// <summary>
        /// Goes in the mmioOpen flags together with the access mode.
        /// </summary>
        public const int MMIO_ALLOCBUF = 0x00010000;  /* mmioOpen allocates an I/O buffer */

		public const int MMIO_CREATE =	0x00001000;  /* create new file (or truncate file) */

		/// <summary>
		/// MMIO_READ is zero, so an open with no access bit set is read-only.
		/// </summary>
		public const int MMIO_READ    = 0x00000000;  /* open file for reading only */
		/// <summary>
		/// Only one of MMIO_READ, MMIO_WRITE and MMIO_READWRITE applies at a time. Adding
		/// MMIO_CREATE creates the file or truncates an existing one.
		/// </summary>
		public const int MMIO_WRITE   =	0x00000001;  /* open file for writing only */
		public const int MMIO_READWRITE = 0x00000002;  /* open file for reading and writing */

        public const int MMIO_NOFLAGS = 0;


        /*
         *  MMRESULT mmioClose(HMMIO hmmio, UINT fuClose)
         *
         */
        [DllImport("winmm")]
        public static extern int mmioClose(
            IntPtr hmmio,
            int fuClose
            );

        /*  mmioDescend
         *
         *   -pmmcki must contain either riff or Form with .cktype parameter filled
         *      if using
         *   to find a chunk:  .ckid should contain the desired chunk
         *   to find a list:   .fccType should contain the list type
         *
         */
        [DllImport("winmm")]
        public static extern int mmioDescend(
            IntPtr hmmio,
            ref MMCKINFO pmmcki,
            ref MMCKINFO pmmckiParent,
            int fuDescend
            );

        /* mmioDescend without a parent chunk */
        [DllImport("winmm")]
        public static extern int mmioDescend(
            IntPtr hmmio,
            ref MMCKINFO pmmcki,
            int pmmckiParent,
            int fuDescend);


        /*
         * [Win32] MMIOAPI HMMIO WINAPI mmioOpen(
         *         LPTSTR pszFileName,
         *         LPMMIOINFO pmmioinfo,
         *         DWORD fdwOpen);
         */
        [DllImport("winmm", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr mmioOpen(
            string pszFileName,
            IntPtr pmmioinfo,
            int fdwOpen);

        /* [Win32] MMIOAPI LONG WINAPI mmioRead(HMMIO hmmio, HPSTR pch, LONG cch); */
        [DllImport("winmm")]
        public static extern int mmioRead(
            IntPtr hmmio,
            IntPtr pch,
            int cch
            );

        /* [Win32] MMIOAPI LONG WINAPI mmioWrite (HMMIO hmmio, const char Huge *pch,  LONG cch); */
        [DllImport("winmm")]
        public static extern int mmioWrite(
            IntPtr hmmio,
            IntPtr pch,
            int cch
            );

        /* [Win32] MMIOAPI LONG WINAPI mmioRead(HMMIO hmmio, HPSTR pch, LONG cch); */
        [DllImport("winmm")]
        public static extern int mmioRead(
            IntPtr hmmio,
            ref WAVEFORMATEX pch,
            int cch
            );

        /* [Win32] MMIOAPI LONG WINAPI mmioWrite (HMMIO hmmio, const char Huge *pch,  LONG cch); */
        [DllImport("winmm")]
        public static extern int mmioWrite(
            IntPtr hmmio,
            ref WAVEFORMATEX pch,
            int cch
            );

        /*
            [Win32] MMIOAPI LONG WINAPI mmioSeek(
            HMMIO hmmio, 
            LONG lOffset, 
            int nOrigin
            );
        */
        [DllImport("winmm")]
        public static extern int mmioSeek(
            IntPtr hmmio,
            int lOffset,
            int nOrigin
            );

        /*  MMIOAPI FOURCC WINAPI mmioStringToFOURCC (LPCTSTR sz, UINT wFlags) */
        [DllImport("winmm", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int mmioStringToFOURCC(
            [ MarshalAs(UnmanagedType.LPTStr) ] string sz,
            int wFlags
            );


        /*  mmioAscend
         *      Next char in stream will be at the end of the chunk.  The file pointer
         *      will be increased if chunk's size was odd because of padding.
         *
         *   -mmcki contains type and size of chunk (or when descended into a list,
         *       the list's .fccType);  the .ckid and .fccType structure members
         *       and the .dwSize and .dwDataSize will be updated.
         */
        [DllImport("winmm")]
        public static extern int mmioAscend(
            IntPtr hmmio,
            ref MMCKINFO pmmcki,
            int wFlags
            );

        /*  MMIOAPI MMRESULT mmioCreateChunk(HMMIO hmmio, 
         *  		LPMMCKINFO lpck, int wFlags)
         *
         *  Writes the header of a new chunk.  If the chunk is added to a list,
         *  the list's fccType will be updated.
         *
         *  -lpck should point to a MMCKINFO structure with whatever .cktype or .fccType
         *      is desired
         *
         *
         *  On Success, mmioCreateChunk
         *      - Updates .ckid, .dwDataOffset, fccType (if new chunk is member of a list),
         *          .dwSeekOffset
         *      - File pointer is now at beginning of new chunk's data area
         */
        [DllImport("winmm")]
        public static extern int mmioCreateChunk(
            IntPtr hmmio,
            ref MMCKINFO pmmcki,
            int mmioFlags
            );

        /// <summary>
        /// Private so the class is never instantiated.
        /// </summary>
        private WinMM()
        {
        }


        /* wave format header as stored in the 'fmt ' chunk */
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
        public struct WAVEFORMATEX
        {
            /// <summary>
            /// Pack = 2 keeps the marshaled size at 18 bytes (2+2+4+4+2+2+2). Default packing would
            /// pad it to 20, so the count passed to the WAVEFORMATEX read and write overloads
            /// should be 18 or less.
            /// </summary>
            public short wFormatTag;
            public short nChannels;
            /// <summary>
            /// For PCM, nBlockAlign is nChannels * wBitsPerSample / 8 and nAvgBytesPerSec is
            /// nSamplesPerSec * nBlockAlign; 44100 Hz mono 16-bit gives 2 and 88200.
            /// </summary>
            public int nSamplesPerSec;
            public int nAvgBytesPerSec;
            public short nBlockAlign;
            public short wBitsPerSample;
            /// <summary>
            /// A 16-byte PCM 'fmt ' chunk carries no cbSize, so reading only 16 bytes leaves this
            /// field as it was.
            /// </summary>
            public short cbSize;
        }


        /**** MMIOINFO *****/
        /* Structure pointed to by LPMMIOINFO */
        public struct MMIOINFOINTERNAL
        {
            public int dwFlags;		/* general status flags (read only) */
            public int fccIOProc;	/* four character code of I/O procedure (read only) */
            public IntPtr pIOProc;		/* pointer to I/O procedure (read only) */
            public int wErrorRet;	/* place for error to be returned */
            public IntPtr htask;	/* alternate local task */
            public int cchBuffer;	/* size of I/O buffer, (read only) */
            public IntPtr pchBuffer;	/* pointer to I/O buffer (read only) */
            public IntPtr pchNext;	/* pointer to next entry in buffer (updated) */
            public IntPtr pchEndRead;	/* pointer to last valid entry in buffer(updated) */
            public IntPtr pchEndWrite;  /* pointer to last valid entry in buffer(updated) */
            public int lBufOffset;	/* disk offset of start of buffer (updated) */
            public int lDiskOffset; /* disk offset of next read or write (updated) */
            public int adwInfo0;     /* data specific to type of MMIOProc */
            public int adwInfo1;     /* data specific to type of MMIOProc */
            public int adwInfo2;     /* data specific to type of MMIOProc */
            public int adwInfo3;     /* data specific to type of MMIOProc */
            public int dwReserved1;/* reserved for driver */
            public int dwReserved2;/* reserved for driver */
            public IntPtr hmmio;		/* associated HMMIO - needed for flushing  */
        }

        /* MMCKINFO:  contins information about a RIFF chunk (LPMMCKINFO) */
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct MMCKINFO 
        {
            /// <summary>
            /// Four-character code with the first character in the low byte, as mmioStringToFOURCC
            /// builds it. The five 32-bit fields make 20 bytes, the native MMCKINFO size.
            /// </summary>
            public int ckid;			// chunk ID
            /// <summary>
            /// Size of the data portion only. It excludes the 8-byte ckid and cksize header and any
            /// pad byte after odd-sized data, and for RIFF and LIST it includes the 4-byte fccType.
            /// </summary>
            public int cksize;		// chunk size
            /// <summary>
            /// Meaningful only for RIFF and LIST chunks.
            /// </summary>
            public int fccType;		// form type or list type
            /// <summary>
            /// File offset of the data portion, 8 bytes past the start of the chunk header.
            /// </summary>
            public int dwDataOffset;	// offset of data portion of chunk
            public int dwFlags;		// flags used by MMIO functions
        }
    }
}
