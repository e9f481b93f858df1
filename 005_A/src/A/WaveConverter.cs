using System;
using System.Windows.Forms;
using System.IO;

namespace A
{
    /**
     * A simple resampler: a box filter for decimating by whole ratios,
     * followed by linear interpolation for the fractional ratio.
     */
    public class Resampler
    {
        private ResamplerState state;		// the resampling context

        /// <summary>
        /// Positions and weights use 16.16 fixed point: the high 16 bits count whole samples and
        /// the low 16 bits the fraction.
        /// </summary>
        private const int FRACTION_BITS = 16;

        // The format of the resampler is sfix<16>, so a value of 0x10000 = 1
        private const int UNITY = 0x10000;

        public Resampler()
        {
            state = new ResamplerState();
        }

        // Set up variables for resampling ratio SrcF -> DstF
        // Calling setup() more than once reinitialises the resampler
        public void setup(long SrcF, long DstF)
        {
            double ratio, intpart;
            // Calculate the resampling ratio
            double fraction = (double)DstF / SrcF;

            // ratio is input samples per output sample: 22050 to 44100 gives 0.5, and 48000 to
            // 44100 gives about 1.0884.
            ratio = 1.0 / fraction;

            // Keep the integer part for decimating by whole ratios
            intpart = Math.Floor(ratio);
            state.ratioint = (int)intpart;
            if (0 == state.ratioint)
            {
                // When upsampling, floor gives 0, which would divide by zero in incr, so it is
                // raised to 1 and interpolation does all the work.
                state.ratioint = 1;
            }
            // Now we're left with the fractional part
            state.ratio = (uint)((ratio / state.ratioint) * UNITY);

            // Initialise variables for resampling
            state.DDAcc = UNITY;		// start the interpolation DDA at the first sample
            state.x1 = 0;			// no previous sample yet
            state.intCount = state.ratioint;	// used for decimating by large ratios
            state.intState = 0;		// box filter accumulator
            // Averaging scale: ratioint 3 gives 21845, so a three-sample sum times 21845 shifted
            // right 16 is about their mean.
            state.incr = UNITY / state.ratioint;	// box filter scale
            // Note that decimation comes into effect when ratio > 1 and interpolation when < 1
        }

        // Linear interpolation by the fractional ratio
        private int interpolate(short[] dest, short[] src, int nsamps)
        {
            // The output count is about nsamps * 65536 / r.ratio, and dest must hold that many.
            uint Accum = state.DDAcc;
            int xl = state.x1;
            int xh;
            int dest0 = 0;

            int srccntr = 0;

            xh = src[srccntr++];
            // Output stops once the last input sample becomes xh. The span after it is produced on
            // the next call from the saved x1 and DDAcc.
            while (srccntr < nsamps)
            {
                // The 64-bit products fit in int once summed: at most 32767 * 65536 = 2147418112,
                // and at least -32768 * 65536 = int.MinValue.
                dest[dest0++] = (short)((int)(xl * (long)(UNITY - Accum) + xh * (long)Accum) >> FRACTION_BITS);	// limiting has to be done elsewhere!
                // Each output advances r.ratio / 65536 input samples, so 32768 gives two outputs
                // per input.
                Accum += state.ratio;	// increment accumulator
                while (Accum >= UNITY)
                {
                    Accum -= UNITY;
                    if (srccntr >= nsamps)
                    {
                        break;
                    }
                    xl = xh;
                    xh = src[srccntr++];
                }
            }
            // Remember to save the state for the next buffer iteration
            state.x1 = xh;
            state.DDAcc = Accum;
            return dest0;
        }

        // Box filter decimation by the integer ratio
        private int decimate(short[] dest, short[] src, int nsamps)
        {
            int x = 0;
            int destCntr = 0;	// output array index count

            // A group of ratioint samples can straddle buffers, so the partial sum and the
            // remaining count carry over to the next call.
            int count = state.intCount;
            int sum = state.intState;

            while (x < nsamps)
            {
                sum += src[x++];
                if (--count == 0)
                {
                    // The product stays in int range: ratioint * 32767 * (65536 / ratioint) is at
                    // most 32767 * 65536.
                    dest[destCntr++] = (short)(sum * state.incr >> FRACTION_BITS);
                    count = state.ratioint;
                    sum = 0;
                }
                if (x >= nsamps)
                {
                    break;
                }
            }
            // Remember to save the state for the next buffer iteration
            state.intState = sum;
            state.intCount = count;
            return destCntr;
        }

        /// <summary>
        /// State carries across calls, so one stream must be fed in order through one Resampler,
        /// and setup must run again before a new stream.
        /// </summary>
        public int Resample(short[] dest, short[] src, int nsamps)
        {
            // Holds the decimated output, which is never longer than the input.
            short[] tmp = new short[nsamps];

            short[] swapHolder;
            if (state.ratioint > 1)
            {
                swapHolder = tmp;
                nsamps = this.decimate(swapHolder, src, nsamps);
            }
            else
            {
                swapHolder = src;
            }

            if (state.ratio != UNITY)
            {
                nsamps = this.interpolate(dest, swapHolder, nsamps);
            }
            else
            {
                // Copies the whole array, not just nsamps, so dest must be at least as long as
                // src.
                swapHolder.CopyTo(dest, 0);
            }

            return nsamps;
        }
    }


    public class SampleTrimmer
    {
        public SampleTrimmer()
        {
        }

        /**
         * peakScan
         * 
         * Calculate average amplitude over a window of 22050 samples, and 
         * remove any samples from the beginning of the sample that fall at
         * half the loudest average or minTail, whichever is larger.
         * 
         * Removes tail as well.
         */
        static public short[] peakScan(short[] samp, int minTail)
        {
            // Any exception, or a recording that never passes the threshold, yields this empty
            // array.
            short[] ret = new short[0] { };
            try
            {
                // we're assuming all values are > 0 so this makes us safe
                minTail = Math.Max(peakFind(samp) / 2, minTail);

                // 22050 samples is half a second at 44.1 kHz. An array of 22050 samples or fewer
                // never yields an average, so the result is empty.
                short[] ringBuffer = new short[22050];
                int highestPeakCount = -1; // so we don't have to scan the array again                           
                int bottom = samp.Length;
                int ringPosition = 0;
                long value = 0;
                int i;

                for (i = 0; i < samp.Length; i++)
                {
                    short val = convertSigned(samp[i]);

                    // add value (as positive) to our ring buffer
                    value += val;

                    // swap new val with old, keep track of avgAmp
                    short oldVal = ringBuffer[ringPosition];
                    ringBuffer[ringPosition] = val;
                    if (++ringPosition == ringBuffer.Length)
                    {
                        ringPosition = 0;
                    }

                    // From here, value covers the newest 22050 samples, ending at i.
                    if (i >= ringBuffer.Length)
                    {
                        value -= oldVal;

                        int avg = (int)(value / ringBuffer.Length);
                        if (avg > minTail)
                        {
                            if (-1 == highestPeakCount)
                            {
                                // Kept audio starts at the newest sample of the first window whose
                                // average exceeds the threshold.
                                highestPeakCount = i;
                            }
                        }
                        else
                        {
                            if (-1 != highestPeakCount)
                            {
                                // It ends before the first later window whose average falls back
                                // to the threshold or below. If none does, it runs to the end.
                                bottom = i;
                                break;
                            }
                        }
                    }
                }

                if (highestPeakCount >= 0)
                {
                    long range = bottom - highestPeakCount;
                    ret = new short[range];
                    int j = 0;
                    for (i = highestPeakCount; i < bottom; i++)
                    {
                        ret[j] = samp[i];
                        j++;
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        static private short convertSigned(short val)
        {
            short ret;
            if (val < 0)
            {
                // Math.Abs throws OverflowException for short.MinValue, which has no positive
                // short, so it maps to short.MaxValue.
                if (short.MinValue == val)
                {
                    ret = short.MaxValue;
                }
                else
                {
                    ret = (short)Math.Abs(val);
                }
            }
            else
            {
                ret = val;
            }
            return ret;
        }

        /*
         * Returns the highest average volume over any 22050 sample subset, which is a 
         * strong indicator of where the peak is.
         */
        static private int peakFind(short[] samp)
        {
            short[] ringBuffer = new short[22050];
            int ringPosition = 0;
            int highestPeakAmp = 0;	// for normalization
            long value = 0;
            int i;

            for (i = 0; i < samp.Length; i++)
            {
                short val = convertSigned(samp[i]);

                // add value (as positive) to our ring buffer
                value += val;

                // swap new val with old, keep track of avgAmp
                short oldVal = ringBuffer[ringPosition];
                ringBuffer[ringPosition] = val;
                if (++ringPosition == ringBuffer.Length)
                {
                    ringPosition = 0;
                }

                if (i > ringBuffer.Length)
                {
                    value -= oldVal;

                    int avg = (int)(value / ringBuffer.Length);

                    if (avg > highestPeakAmp)
                    {
                        highestPeakAmp = avg;
                    }
                }
            }
            return highestPeakAmp;
        }

        /*
         * Trims the raw 16bit samples stored in the file in place and
         * returns the number of samples kept.
         */
        static public int trimFile(string fileName, int minTail)
        {
            // The whole file is read as raw 16-bit samples in machine byte order, so any header
            // bytes are treated as samples too.
            FileStream info = File.OpenRead(fileName);

            byte[] rawSamp = new byte[(int)info.Length];
            info.Read(rawSamp, 0, (int)info.Length);

            short[] monoSamp = peakScan(makeShorts(rawSamp), minTail);
            rawSamp = makeBytes(monoSamp);

            // Must close before File.Create; OpenRead shares the file for reading only, so the
            // create fails while it is still open.
            info.Close();

            // Truncates the original first, so afterwards it holds only the trimmed samples; an
            // empty trim result leaves an empty file.
            FileStream fileOut = File.Create(fileName, 16384);
            int bytesWritten = 0;
            while (bytesWritten < rawSamp.Length)
            {
                int count = Math.Min(16384, rawSamp.Length - bytesWritten);
                fileOut.Write(rawSamp, bytesWritten, count);
                bytesWritten += count;
            }
            fileOut.Flush();
            fileOut.Close();
            return monoSamp.Length;
        }

        static private short[] makeShorts(byte[] sampData)
        {
            short[] ret = new short[sampData.Length / 2];

            int j = 0;
            for (int i = 0; i < sampData.Length; i += 2)
            {
                ret[j] = BitConverter.ToInt16(sampData, i);
                j++;
            }
            return ret;
        }

        static private byte[] makeBytes(short[] sampData)
        {
            byte[] ret = new byte[sampData.Length * 2];
            int j = 0;
            foreach (Int16 val in sampData)
            {
                byte[] tmp = BitConverter.GetBytes(val);
                ret[j] = tmp[0];
                j++;
                ret[j] = tmp[1];
                j++;
            }
            return ret;
        }
    }

    /**
     * State of the resampler
     **/
    public class ResamplerState
    {
        public uint ratio;		// Fractional increment operator
        public uint DDAcc;             // Internal fast DDA
        public int x1;              // Holds last sample in a resample cycle
        public int ratioint;              // Integer ratio for up/downsampling
        public int intCount;        // Decimation filter (integer ratio) - internal state
        public int intState;              // accumulator state
        public int incr;

        public ResamplerState()
        {
        }
    }

    /**
     * Converts 16bit PCM wave files to 44.1k mono
     */
    public class WaveConverter
    {
        public WaveConverter()
        {
        }

        static public bool verify(string fileName)
        {
            bool ret = false;
            try
            {
                WaveReader reader = new WaveReader(fileName);
                // Any failure, including an unreadable file, returns false instead of throwing.
                ret = verify(reader);
                reader.Close();
            }
            catch
            {
            }
            return ret;
        }

        static public void ConvertWavFile(string src, string dest)
        {
            // -1 means no length limit.
            ConvertWavFile(src, dest, -1);
        }

        static public void ConvertWavFile(string src, string dest, float minLengthInSecs)
        {
            WaveReader reader = new WaveReader(src);
            if (!verify(reader))
            {
                reader.Close();
                throw new Exception("Invalid Wave File - need Mono 16bit PCM 8 - 48k");
            }

            FileStream output = File.Create(dest, 8192);

            bool convert = (44100 != reader.SamplesPerSec);
            bool mono = (1 != reader.Channels);

            long minBytes = -1;
            if (minLengthInSecs != -1)
            {
                // 44100 Hz times 2 bytes per 16-bit mono sample, so 2.5 s gives 220500 bytes. The
                // check runs after a buffer is written, so output ends on a buffer boundary.
                minBytes = (long)(44100 * 2 * minLengthInSecs);
            }

            if (!convert && !mono)
            {
                // see how it's done - copy
                byte[] inBuffer = new byte[8192];

                long bytes = 0;
                while (bytes < reader.Length)
                {
                    int bytesToCopy = (int)Math.Min(8192, reader.Length - bytes);
                    bytesToCopy = reader.Read(inBuffer, 0, bytesToCopy);
                    if (bytesToCopy < 0)
                    {
                        break;
                    }
                    output.Write(inBuffer, 0, bytesToCopy);
                    bytes += bytesToCopy;
                }
            }
            else
            {
                Resampler resampler = null;
                short[] convBuffer = null;
                if (convert)
                {
                    resampler = new Resampler();
                    // Within verify's 8000 to 48000 Hz range the ratio stays below 2, so ratioint
                    // is always 1 and only interpolation runs.
                    resampler.setup(reader.SamplesPerSec, 44100);
                    double convertRatio = (double)44100 / reader.SamplesPerSec;

                    // Each read gives at most 4096 samples. At 8000 Hz the ratio is 5.5125, so
                    // about 22579 samples come out against a buffer of 90316.
                    convBuffer = new short[(int)(8192 * convertRatio * 2)];
                }

                long bytesOut = 0;
                long bytesRead = 0;
                bool done = false;
                while (bytesRead < reader.Length && !done)
                {
                    byte[] inBuffer = new byte[8192];
                    int bytesToCopy = (int)Math.Min(8192, reader.Length - bytesRead);
                    bytesToCopy = reader.Read(inBuffer, 0, bytesToCopy);
                    // Zero or a negative count from Read ends the conversion.
                    if (bytesToCopy <= 0)
                    {
                        break;
                    }
                    bytesRead += bytesToCopy;

                    short[] sInBuffer = makeShorts(inBuffer, bytesToCopy);
                    int sBytesToCopy = sInBuffer.Length;

                    if (mono)
                    {
                        int writePos = 0;
                        int readPos = 0;
                        // A trailing odd sample has no partner and is dropped.
                        while (readPos + 1 < sInBuffer.Length)
                        {
                            short val = sInBuffer[readPos++];
                            short val2 = sInBuffer[readPos++];
                            short val3 = (short)((val + val2) / 2.0 + 0.5);   // avg
                            sInBuffer[writePos++] = val3;
                        }
                        sBytesToCopy = writePos;
                    }


                    byte[] outBuffer;
                    if (convert)
                    {
                        // cnvrt keeps its state between reads, so interpolation continues across
                        // the 8192-byte buffers.
                        sBytesToCopy = resampler.Resample(convBuffer, sInBuffer, sBytesToCopy);
                        outBuffer = makeBytes(convBuffer, sBytesToCopy);
                    }
                    else
                    {
                        outBuffer = makeBytes(sInBuffer, sBytesToCopy);
                    }

                    bytesToCopy = outBuffer.Length;
                    output.Write(outBuffer, 0, bytesToCopy);
                    bytesOut += bytesToCopy;

                    if (minBytes != -1 && bytesOut > minBytes)
                    {
                        done = true;
                    }
                }
            }

            output.Flush();
            output.Close();
            reader.Close();
        }

        static public float GetLength(string fileName)
        {
            WaveReader reader = new WaveReader(fileName);
            if (!verify(reader))
            {
                reader.Close();
                throw new Exception("Invalid Wave File - need Mono 16bit PCM 8 - 48k");
            }

            float seconds = (float)reader.Length / reader.BytesPerSec;
            reader.Close();
            return seconds;
        }

        static private short[] makeShorts(byte[] sampData, int sampDataLength)
        {
            short[] ret = new short[sampDataLength / 2];

            int j = 0;
            for (int i = 0; i < sampDataLength; i += 2)
            {
                ret[j] = BitConverter.ToInt16(sampData, i);
                j++;
            }
            return ret;
        }

        static private byte[] makeBytes(short[] sampData, int sampDataLength)
        {
            byte[] ret = new byte[sampDataLength * 2];
            int j = 0;
            for (int i = 0; i < sampDataLength; i++)
            {
                byte[] tmp = BitConverter.GetBytes(sampData[i]);
                ret[j] = tmp[0];
                j++;
                ret[j] = tmp[1];
                j++;
            }
            return ret;
        }

        static private bool verify(WaveReader sample)
        {
            // 16bit PCM at 8k - 48k
            bool ret = (16 == sample.BitsPerSample);
            if (ret)
            {
                // Both limits are inclusive.
                ret = (sample.SamplesPerSec >= 8000 && sample.SamplesPerSec <= 48000);
            }
            return ret;
        }
    }
}
