using System;

using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Read-only stream over the sample data of one WAV file. Positions passed to Seek with
    /// SeekOrigin.Begin are relative to the first sample byte, and Length is the size of the sample
    /// data only.
    /// </summary>
    public class WaveReader : Stream, IDisposable
    {
	    private string m_filename;
	    private bool m_disposed;
	    private WinMM.WAVEFORMATEX m_format;
	    private int m_datastart;
	    private int m_datalen;
	    private IntPtr m_handle=IntPtr.Zero;

	    public WaveReader()
	    {
	    }

	    public WaveReader(string filename):this()
	    {
		    FileName=filename;
	    }

	    ~WaveReader()
	    {
		    Dispose(false);
	    }

	    public void Dispose()
	    {
		    Dispose(true);
		    GC.SuppressFinalize(this);
	    }

	    protected virtual IntPtr Handle
	    {
		    get{return m_handle;}
	    }

	    /// <summary>
	    /// Guarded by m_disposed, so the handle is released at most once even if both Dispose and
	    /// the finalizer run.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
		    if(!m_disposed)
		    {
			    release();
			    m_disposed=true;
		    }
	    }

	    // Clean-up handler
	    public override void Close()
	    {
		    base.Close();
		    // base.Close already reaches Dispose(true); this second call does nothing because
		    // release zeroes the handle.
		    release();
	    }	

	    public string FileName
	    {
		    get
		    {
			    return m_filename;
		    }
		    set
		    {
			    // The old handle is closed before the new file is opened, so one instance never
			    // holds two native handles.
			    if(m_handle!=IntPtr.Zero)
				    release();
			    m_filename=value;
			    open();
		    }
	    }

	    public short Channels
	    {
		    get
		    {
			    return m_format.nChannels;
		    }
	    }
		
	    public int SamplesPerSec
	    {
		    get
		    {
			    return m_format.nSamplesPerSec;
		    }
	    }

	    public short BitsPerSample
	    {
		    get
		    {
			    return m_format.wBitsPerSample;
		    }
	    }

	    public int BytesPerSec
	    {
		    get
		    {
			    return m_format.nAvgBytesPerSec;
		    }
	    }

	    ////////////////////////////////////////////////////////////////
	    //Read
	    public override bool CanRead
	    {
		    get
		    {
			    return m_handle!=IntPtr.Zero;
		    }
	    }
	    public override bool CanSeek
	    {
		    get
		    {
			    return m_handle!=IntPtr.Zero;
		    }
	    }
	    public override bool CanWrite
	    {
		    get
		    {
			    return false;
		    }
	    }

	    public override void Flush()
	    {
            throw new InvalidOperationException(StringTable.Get(29096));
	    }
		
	    public override long Length
	    {
		    get
		    {
			    return m_datalen;
		    }
	    }
	    public long SampleLength
	    {
		    get
		    {
			    // Counts frames, not single values. For example, 1000 bytes of 16-bit stereo gives
			    // 1000/2/2 = 250.
			    return m_datalen/(m_format.wBitsPerSample/8)/m_format.nChannels;
		    }
	    }

	    public override void SetLength(long length)
	    {
            throw new InvalidOperationException(StringTable.Get(29096));
	    }
        
	    public override long Position
	    {
		    get
		    {
			    return 0;
		    }
		    set
		    {
			    this.Seek(value,SeekOrigin.Begin);
		    }
	    }


	    public virtual int Read(byte[] buffer, int count)
	    {
		    return Read(buffer, 0, count);
	    }

	    public override int Read(byte[] buffer, int offset, int count)
	    {
		    if (m_handle == IntPtr.Zero)
		    {
                throw new InvalidOperationException(StringTable.Get(29115));
		    }

		    // offset is where in buffer the bytes go, as for any Stream.
		    GCHandle h=GCHandle.Alloc(buffer, GCHandleType.Pinned);
		    IntPtr buf=h.AddrOfPinnedObject()+offset;

		    // Seeking 0 from the current position returns the current absolute offset. For
		    // example, with data at 44 and 1000 bytes long, a position of 144 leaves 900 bytes.
		    int remainingsamples=(int)(m_datastart+m_datalen-WinMM.mmioSeek(m_handle,0,WinMM.SEEK_CUR));
		    int got=0;
		    // The read is clamped to the bytes left in the data chunk, so trailing chunks are
		    // never returned. At the end it returns 0.
		    if(count<remainingsamples)
			    got=WinMM.mmioRead(m_handle,buf,count);
		    else if(remainingsamples>0)
			    got=WinMM.mmioRead(m_handle,buf,remainingsamples);

		    if(h.IsAllocated)
			    h.Free();

		    return got;
	    }

	    /// <summary>
	    /// Reads data from the underlying stream.
	    /// </summary>
	    /// <param name="buffer">An array of 16-bit sample data</param>
	    /// <param name="count">The number of samples to read from the stream.</param>
	    /// <returns>
	    /// the number of samples read.
	    /// </returns>
	    public virtual int Read(short[] buffer, int count)
	    {
		    return Read(buffer,0,count);
	    }

	    /// <summary>
	    /// Reads data from the underlying stream.
	    /// </summary>
	    /// <param name="buffer">An array of 16-bit sample data</param>
	    /// <param name="offset">Half of this value is skipped in the stream, in bytes, before reading.</param>
	    /// <param name="count">The maximum number of samples to be read from the current stream.</param>
	    /// <returns>
	    /// the number of samples read.
	    /// </returns>
	    public virtual int Read(short[] buffer, int offset, int count)
	    {
		    if (m_handle == IntPtr.Zero)
		    {
                throw new InvalidOperationException(StringTable.Get(29115));
		    }

		    if(offset!=0)
		    {
			    Seek(offset/2, SeekOrigin.Current);
		    }

		    GCHandle h=GCHandle.Alloc(buffer, GCHandleType.Pinned);
		    IntPtr buf=h.AddrOfPinnedObject();

		    // Same clamp counted in 16-bit samples. In the example above, 900 bytes give 450
		    // samples, so count is doubled to bytes for the native read.
		    int remainingsamples=(int)((m_datastart+m_datalen-WinMM.mmioSeek(m_handle,0,WinMM.SEEK_CUR))/2);
		    int got=0;
		    if(count<remainingsamples)
			    got=WinMM.mmioRead(m_handle,buf,count*2);
		    else if(remainingsamples>0)
			    got=WinMM.mmioRead(m_handle,buf,remainingsamples*2);

		    if(h.IsAllocated)
			    h.Free();

		    return got/2;
	    }

	    ////////////////////////////////////////////////////////////////
	    //Write
	    public override void Write(byte[] buffer, int offset, int count)
	    {
            throw new InvalidOperationException(StringTable.Get(29156));
	    }

	    ////////////////////////////////////////////////////////////////
	    //Seek
	    /// <summary>
	    /// Sets the current position within the stream.
	    /// </summary>
	    /// <param name="position">A byte offset relative to the origin parameter.</param>
	    /// <param name="origin">A value of type System.IO.SeekOrigin indicating the reference point used to obtain the new position.</param>
	    /// <returns>
	    /// The new position within the current stream.
	    /// </returns>
	    public override long Seek(long position, SeekOrigin origin)
	    {
		    if (m_handle == IntPtr.Zero)
		    {
                throw new InvalidOperationException(StringTable.Get(29115));
		    }
		    int offset=(int)position;
		    int ori=WinMM.SEEK_CUR;
		    if(origin==SeekOrigin.Begin)
		    {
			    // Begin is shifted past the header and End is taken from the end of the sample
			    // data, not of the file. Current passes through unchanged, and the value returned
			    // is relative to the first sample byte.
			    offset+=m_datastart;
			    ori=WinMM.SEEK_SET;
		    }
		    else if (origin == SeekOrigin.End)
		    {
			    offset+=m_datastart+m_datalen;
			    ori=WinMM.SEEK_SET;
		    }
		    int pos=WinMM.mmioSeek(m_handle,offset,ori);
		    if(pos==-1)
		    {
                throw new Exception(string.Format(StringTable.Get(29326), position));
		    }
		    return pos-m_datastart;
	    }

	    ////////////////////////////////////////////////////////////////
	    //Internal methods
	    private void open()
	    {
		    release();
            if (!File.Exists(m_filename))
            {
                throw new FileNotFoundException(string.Format(StringTable.Get(29403), m_filename));
		    }
		    // A zero handle means the open failed. The handle stays zero, so CanRead and CanSeek
		    // report false.
		    m_handle=WinMM.mmioOpen(m_filename,IntPtr.Zero,WinMM.MMIO_READ);
		    if(m_handle==IntPtr.Zero)
		    {
                throw new IOException(string.Format(StringTable.Get(29458), m_filename));
		    }
		    readFormat();
	    }


	    private void readFormat()
	    {
		    //1. find the RIFF chunk
		    WinMM.MMCKINFO riffChunk=new WinMM.MMCKINFO();
            riffChunk.fccType = WinMM.mmioStringToFOURCC(StringTable.Get(29505), 0);
		    if(WinMM.mmioDescend(m_handle,ref riffChunk,0,WinMM.MMIO_FINDRIFF)!=0)
		    {
			    // Each failed step releases the handle so no half-read format is left open.
			    release();
                throw new Exception(string.Format(StringTable.Get(29514), m_filename));
		    }
		    //2. find the format chunk
		    WinMM.MMCKINFO waveblock=new WinMM.MMCKINFO();
            waveblock.ckid = WinMM.mmioStringToFOURCC(StringTable.Get(29577), 0);
		    if(WinMM.mmioDescend(m_handle, ref waveblock, ref riffChunk, WinMM.MMIO_FINDCHUNK)!=0)
		    {
			    release();
                throw new Exception(string.Format(StringTable.Get(29584), m_filename));
		    }

		    //3. read the format
		    m_format=new WinMM.WAVEFORMATEX();
		    if(WinMM.mmioRead(m_handle, ref m_format, waveblock.cksize)==-1)
		    {
			    release();
                throw new Exception(string.Format(StringTable.Get(29675), m_filename));
		    }
		    //4. leave the format chunk and find the sample data
		    WinMM.mmioAscend(m_handle, ref waveblock, 0);
            waveblock.ckid = WinMM.mmioStringToFOURCC(StringTable.Get(29764), 0);
		    if(WinMM.mmioDescend(m_handle, ref waveblock, ref riffChunk, WinMM.MMIO_FINDCHUNK)!=0)
		    {
			    release();
                throw new Exception(string.Format(StringTable.Get(29773), m_filename));
		    }
		    // Read right after entering the data chunk, so this is the file offset of the first
		    // sample.
		    m_datastart=WinMM.mmioSeek(m_handle,0,WinMM.SEEK_CUR);
		    m_datalen=waveblock.cksize;
	    }

	    private void release()
	    {
		    if(m_handle!=IntPtr.Zero)
		    {
			    WinMM.mmioClose(m_handle, 0);
			    m_handle=IntPtr.Zero;
                m_datalen = 0;
            }
        }
    }
}
