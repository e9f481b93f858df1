using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using MorphGlue;
namespace A {
    /// <summary>
    /// This class is a wave cache that keeps loaded sounds
    /// and plays them through the rendering engine.
    /// </summary>
    public class WaveCache {
        // The control the sounds are played for
        private Control control;
        private MorphEngine engine;
        // maps ids to cached sounds
        private Hashtable cache = new Hashtable();
        // The one and only wave cache
        private static WaveCache instance;
        /// <summary>
        /// Only the static constructor creates an instance. Engine must be set before Play,
        /// PlayCombined or Stop, or the engine call throws NullReferenceException.
        /// </summary>
        private WaveCache() {
        }
        static WaveCache() {
            instance = new WaveCache();
        }
        /// <summary>
        /// Gets singleton instance
        /// </summary>
        public static WaveCache Instance {
            get {
                return instance;
            }
        }
        /// <summary>
        /// Sets the control this cache affects.
        /// </summary>
        public Control TargetControl {
            set {
                control = value;
            }
        }
        /// <summary>
        /// sets the rendering engine to use
        /// </summary>
        public MorphEngine Engine {
            set {
                engine = value;
            }
        }
        /// <summary>
        /// form a key from a package and filename
        /// </summary>
        private int MakeKey(string fileName, DataArchive package) {
            // Keys are hash codes of the concatenation, so the split point does not matter: "ab" +
            // "c" and "a" + "bc" give the same key.
            return (fileName + package.Name).GetHashCode();
        }
        /// <summary>
        /// form a key out of two strings
        /// </summary>
        private int MakeKey(string first, string second) {
            return (first + second).GetHashCode();
        }
        /// <summary>
        /// loads a sound file into the cache (no modification)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <param name="package"></param>
        public void Load(Guid id, string fileName, DataArchive package) {
            // An id already in the cache is never reloaded, even with a different file or package.
            if (this.IsCached(id) == false) {
                Stream str = null;
                if (package != null) {
                    // A null stream from the package leaves str null, so nothing is cached and no
                    // error is raised.
                    MemoryStream stream = package.GetStream(fileName);
                    if (stream != null) {
                        if (OggDecoder.IsOgg(stream) == true) {
                            str = OggDecoder.Decode(stream);
                        } else {
                            str = stream;
                        }
                        str.Seek(0, System.IO.SeekOrigin.Begin);
                    }
                } else {
                    // Without a package, fileName is a file path read whole into memory. A missing
                    // file throws FileNotFoundException out of Load.
                    FileStream fileStream = new FileStream(fileName, FileMode.
                        Open, FileAccess.Read);
                    byte[] bytes = new byte[fileStream.Length];
                    fileStream.Read(bytes, 0,
                        (int)fileStream.Length);
                    fileStream.Close();
                    MemoryStream mstr = new MemoryStream(bytes);
                    if (OggDecoder.IsOgg(mstr) == true) {
                        mstr.Seek(0, System.IO.SeekOrigin.Begin);
                        str = OggDecoder.Decode(mstr);
                    } else {
                        str = mstr;
                    }
                    str.Seek(0, System.IO.SeekOrigin.Begin);
                }
                if (str != null) {
                    byte[] dataBytes = new byte[str.Length];
                    str.Read(dataBytes, 0, (int)str.Length);
                    // The entry holds the header-stripped samples but the length of the whole
                    // stream, header included.
                    WaveCacheEntry entry = new WaveCacheEntry(fileName, WaveCache.StripWaveHeader(
                        dataBytes), (int)str.Length);
                    str.Close();
                    // Add throws on a duplicate key; the IsCached check above prevents that.
                    this.cache.Add(id, entry);
                    // limit size of cache
                    if (this.cache.Count > 10) {
                        // Past ten entries, the entry with the smallest Length is evicted, and that
                        // can be the one just added. Ties go to whichever the Hashtable enumerates
                        // first, which has no defined order.
                        WaveCacheEntry smallestEntry = null;
                        object smallestKey = null;
                        IDictionaryEnumerator e =
                            this.cache.GetEnumerator();
                        while (e.MoveNext()) {
                            WaveCacheEntry value = e.Value as WaveCacheEntry;
                            if (smallestEntry == null) {
                                smallestEntry = value;
                                smallestKey = e.Key;
                            } else if (value.Length <
                                smallestEntry.Length) {
                                smallestEntry = value;
                                smallestKey = e.Key;
                            }
                        }
                        if (smallestKey != null) {
                            this.cache.Remove(smallestKey);
                        }
                        str.Close();
                    }
                }
            }
        }
        /// <summary>
        /// returns true if a guid is in the cache
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool IsCached(Guid id) {
            return this.cache.ContainsKey(id);
        }
        /// <summary>
        /// plays a sound from the cache
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <param name="package"></param>
        /// <param name="volume"></param>
        public void Play(Guid id, string fileName, DataArchive package,
            double volume) {
            // Loads on demand. If loading leaves the id uncached, nothing plays and no error is
            // raised.
            this.Load(id, fileName, package);
            if (this.IsCached(id) == true) {
                WaveCacheEntry entry =
                    this.cache[id] as WaveCacheEntry;
                this.engine.PlayBuffer(this.control, AppPrefs.Instance.PlaybackDevice, entry.Data,
                    volume);
            }
        }
        /// <summary>
        /// concatenate two sound files and play their combination from the
        /// sound cache
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <param name="package"></param>
        /// <param name="prefixId"></param>
        /// <param name="prefixFileName"></param>
        public void PlayCombined(Guid id, string fileName, DataArchive package,
            Guid prefixId, string prefixFileName) {
            this.Load(id, fileName, package);
            // The prefix always comes from a file path, never from the package.
            this.Load(prefixId, prefixFileName, null /* load from file */);
            // Loading one can evict the other, so both are checked.
            if (this.IsCached(id) == true && this.IsCached(prefixId) == true) {
                WaveCacheEntry prefixEntry;
                WaveCacheEntry mainEntry;
                prefixEntry = this.cache[prefixId] as WaveCacheEntry;
                mainEntry = this.cache[id] as WaveCacheEntry;
                // Prefix bytes come first: a 1,000-byte prefix and a 4,000-byte main sound give
                // 5,000 bytes, with the main part at offset 1,000. The joined buffer is built per
                // call and not cached, and the volume is fixed at 1.0.
                byte[] newBytes = new byte[prefixEntry.Data.Length +
                    mainEntry.Data.Length];
                prefixEntry.Data.CopyTo(newBytes, 0);
                mainEntry.Data.CopyTo(newBytes, prefixEntry.Data.Length);
                this.engine.PlayBuffer(this.control, AppPrefs.Instance.PlaybackDevice, newBytes, 1.0);
            }
        }
        /// <summary>
        /// queue sound to play when our existing sound is finished
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="soundItem"></param>
        public void Queue(MorphEngine channel, SoundItem soundItem) {
            // A null item is ignored.
            if (soundItem != null) {
                // load the effects preview if needed
                if (!this.IsCached(soundItem.Id)) {
                    DataArchive soundEntry =
                        new DataArchive(soundItem.Archive);
                    this.Load(soundItem.Id,
                        soundItem.Entry, soundEntry);
                }

                // Checked again because Load can leave the id uncached.
                if (this.IsCached(soundItem.Id) == true) {
                    WaveCacheEntry chunk =
                        this.cache[soundItem.Id] as WaveCacheEntry;
                    channel.PlaySoundEffect(chunk.Data,
                        false, 1.0, null);
                }
            }
        }
        /// <summary>
        /// stop sounds
        /// </summary>
        public void Stop() {
            this.engine.StopPlayback();
        }
        /// <summary>
        /// remove RIFF wave header from sound if present
        /// </summary>
        public static byte[] StripWaveHeader(byte[] data) {
            // Data must hold at least four bytes. Data starting with "RIFF" yields only the
            // contents of the first "data" chunk; anything else is returned as the same array.
            byte[] byteArray;

            // check for RIFF header
            if ((data[0] == 'R' && data[1] == 'I' &&
                data[2] == 'F' && data[3] == 'F')) {
                int index = 0;
                ArrayList byteList =
                    new ArrayList();
                byteList.AddRange(data);
                // We hunt for the "data" chunk header
                // then use that to tell us the data is valid,
                // and where it begins
                bool datafound = false;
                // The scan starts at offset 0 and stops at the first "data" byte run. If none
                // exists, the index runs past the end and ArrayList throws
                // ArgumentOutOfRangeException.
                while (!datafound) {
                    if ((byte)byteList[index] == 'd') {
                        byte dChunk = (byte)byteList[index + 1];
                        byte aChunk = (byte)byteList[index + 2];
                        byte tChunk = (byte)byteList[index + 3];
                        if ((dChunk == 'a' && aChunk == 't' && tChunk ==
                            'a')) {
                            datafound = true;
                            break;
                        }
                    }
                    index++;
                }
                // Skips the four tag bytes to reach the chunk length.
                index = index + 4;
                // The length is little-endian: bytes 10 27 00 00 (hex) give 0x2710 = 10,000. A
                // declared length past the end of the data makes GetRange throw.
                byte byte01 = (byte)byteList[index++];
                byte byte10 = (byte)byteList[index++];
                byte byte20 = (byte)byteList[index++];
                byte byte30 = (byte)byteList[index++];
                // Convert the 4 bytes into a length
                uint chunklength = ((uint)byte30 << 24) + ((uint)byte20 << 16) +
                    ((uint)byte10 << 8) + byte01;
                // Copy the sound data out and return it
                byteArray =
                (byte[])byteList.GetRange(index, (int)chunklength).ToArray(typeof(byte));
            } else {
                byteArray = data;
            }
            return byteArray;
        }
    }
}
