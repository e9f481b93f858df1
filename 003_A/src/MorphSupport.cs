/*
 * Declares the managed entry points into the native MorphSupport.dll through P/Invoke and holds no
 * managed logic of its own. Every method is an extern static bound by DllImport, with the Cdecl
 * calling convention and UTF-16 string marshaling (CharSet.Unicode). Data goes across in four
 * forms: blittable arrays with explicit counts, structs passed by ref whose layout must match the
 * native side, Guid or string device identifiers, and delegates that native code calls back later.
 * Results come back as return values, as out parameters, and as raw native pointers typed IntPtr.
 * The class ends with two groups of integer constants: small sequential error codes and single-bit
 * flags.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using Microsoft;
using Microsoft.Win32.SafeHandles;
using System.IO;

namespace A
{
    /// <summary>
    /// The class is not static, but all of its members are, so callers never need an instance. The
    /// runtime resolves MorphSupport.dll on the first call to one of these methods, not when the
    /// class is first referenced. If the DLL cannot be found, that first call throws
    /// DllNotFoundException. If a named export is absent, the call to that method throws
    /// EntryPointNotFoundException.
    /// </summary>
    public class MorphSupport
    {
        /// <summary>
        /// devices comes back as a raw native pointer and count as an integer. The marshaler
        /// neither converts nor frees the memory behind the pointer. Managed code has to read it
        /// with Marshal methods, using whatever element layout the native side defines, and must
        /// stop at count elements.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetCaptureDevices")]
        public extern static void GetCaptureDevices(out IntPtr devices, out int count);

        /// <summary>
        /// Uses the same out pointer and count pattern as GetCaptureDevices. The leading flag is
        /// marshaled by default as a 4-byte Win32 BOOL, with nonzero meaning true, not as a 1-byte
        /// value.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetAudioCaptureDrivers")]
        public extern static void GetAudioCaptureDrivers(bool flag, out IntPtr drivers, out int count);

        /// <summary>
        /// Has no leading flag, unlike GetAudioCaptureDrivers, but returns its results the same
        /// way: a native pointer plus an element count that must bound any read through it.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetWDMAudioCaptureDrivers")]
        public extern static void GetWDMAudioCaptureDrivers(out IntPtr drivers, out int count);

        /// <summary>
        /// The playback counterpart of GetCaptureDevices. It has the same out parameters, and the
        /// same rule applies: read no more than count entries through the returned pointer.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetPlaybackDevices")]
        public extern static void GetPlaybackDevices(out IntPtr devices, out int count);

        /// <summary>
        /// Mirrors GetAudioCaptureDrivers for playback. The bool goes across as a 4-byte BOOL, and
        /// drivers and count come back as an unmanaged pointer and its element count.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetPlaybackDrivers")]
        public extern static void GetPlaybackDrivers(bool flag, out IntPtr drivers, out int count);

        /// <summary>
        /// MorphData is passed by reference, so its managed layout must match the native struct field for
        /// field. Guid goes by value as 16 bytes. Unlike the DS variant, devices are chosen here by
        /// Guid, not by name string.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializeMorphEngine")]
        public extern static void InitializeMorphEngine(IntPtr handle, Guid captureDeviceId, Guid playbackDeviceId, ref MorphData settings, bool firstOption, bool secondOption, float level, int firstValue, int secondValue);

        /// <summary>
        /// Selects devices by name. Each String is marshaled as a pointer to a null-terminated
        /// UTF-16 buffer that stays valid only for the duration of this call. Apart from that, the
        /// parameter list matches InitializeMorphEngine up to secondValue and adds a trailing bool,
        /// thirdOption.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializeMorphEngineDS")]
        public extern static void InitializeMorphEngineDS(IntPtr handle, String captureDevice, String playbackDevice, ref MorphData settings, bool firstOption, bool secondOption, float level, int firstValue, int secondValue, bool thirdOption);

        /// <summary>
        /// Takes no arguments and returns nothing, so the managed side gets no success report from
        /// this call. IsRunning is the status query this class offers afterwards.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ShutDownMorphEngine")]
        public extern static void ShutDownMorphEngine();

        /// <summary>
        /// A parameterless, void entry point, so nothing here tells the caller what was released or
        /// whether it worked.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeAllResources")]
        public extern static void FreeAllResources();

        /// <summary>
        /// Takes no arguments. Whatever buffers it acts on can only be ones the DLL already holds
        /// from earlier calls.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearDSPBuffers")]
        public extern static void ClearDSPBuffers();

        /// <summary>
        /// Start takes no parameters. Any devices or settings it uses can only come from state that
        /// earlier calls into the same DLL have already set.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Start")]
        public extern static void Start();

        /// <summary>
        /// The mute argument crosses as a 4-byte BOOL. Any value the managed bool can hold maps to
        /// 0 or 1.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "MuteMic")]
        public extern static void MuteMic(bool mute);

        /// <summary>
        /// Takes a single BOOL. Passing true or false is the only way the managed side controls
        /// this switch, since the class has no matching getter.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "BypassMorphing")]
        public extern static void BypassMorphing(bool bypass);

        /// <summary>
        /// threshold is a 32-bit signed int passed by value. No range is checked on the managed
        /// side, so negative or very large values reach the native code unchanged.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "MorphThreshold")]
        public extern static void MorphThreshold(int threshold);

        // Talk Keys
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartTalkKey")]
        public extern static void StartTalkKey(IntPtr handle, ref KeyData key);

        /// <summary>
        /// Takes no argument, unlike StartTalkKey, which passes a handle and a KeyData by ref.
        /// KeyData's managed layout must match the native struct field for field, because native
        /// code reads it through a pointer.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopTalkKey")]
        public extern static void StopTalkKey();

        // Watch Keys
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RemoveWatchKey")]
        public extern static void RemoveWatchKey(int key);

        /// <summary>
        /// Clears every watch key in one call. RemoveWatchKey above removes a single key identified
        /// by its int value.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearWatchKeys")]
        public extern static void ClearWatchKeys();

        /// <summary>
        /// inputType is a bool marshaled as a 4-byte BOOL. Only its truth value reaches native
        /// code.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetWatchInputType")]
        public extern static void SetWatchInputType(bool inputType);

        // key detection
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetKeyCallback")]
        public extern static void SetKeyCallback(IntPtr handle, int id, ref KeyData key, KeyCallback callback);


        /// <summary>
        /// Takes one BOOL. SetKeyCallback just above passes a KeyCallback delegate, and the same
        /// lifetime rule as DoneCallback applies: the marshaler keeps the delegate alive only for
        /// that call, so a field must hold it for as long as native code may call back.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetFullDuplex")]
        public extern static void SetFullDuplex(bool fullDuplex);


        // Sound Effects
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlaySoundEffect")]
        public extern static void PlaySoundEffect(byte[] buffer, int length, bool loop, DoneCallback callback);

        /// <summary>
        /// No handle is passed, so this stops the effect started by PlaySoundEffect. The DoneCallback
        /// callback given there must stay referenced until the effect ends. The marshaler keeps a
        /// delegate alive only for the length of the call, so a callback invoked later needs the
        /// delegate held in a field, or the GC may collect it.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopSoundEffect")]
        public extern static void StopSoundEffect();

        // File Playback

        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayFromFile")]
        public extern static void PlayFromFile(string fileName, long position);

        /// <summary>
        /// position is a 64-bit long. The DoneCallback delegate has the same lifetime rule as
        /// PlaySoundEffect: hold a reference for as long as native code may call it.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayFromFileNoDSP")]
        public extern static void PlayFromFileNoDSP(string fileName, long position, DoneCallback callback);

        /// <summary>
        /// position is a double here, whereas PlayFromFile and PlayFromFileNoDSP take a 64-bit
        /// long. The trailing Single and two ints have the same types and order as
        /// SetAsyncDefaults. The DoneCallback has the same lifetime rule as the other callbacks.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayFromAnyFileNoDSP")]
        public extern static void PlayFromAnyFileNoDSP(string fileName, double position, DoneCallback callback, Single volume, int firstValue, int secondValue);

        /// <summary>
        /// Takes no arguments, so it acts on whatever file playback is current inside the DLL.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopPlayFromFile")]
        public extern static void StopPlayFromFile();

        /// <summary>
        /// Parameterless, like StopPlayFromFile. The managed side has no separate resume call, so
        /// any resume has to go through one of the play entry points.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PausePlayFromFile")]
        public extern static void PausePlayFromFile();

        /// <summary>
        /// Returns a 64-bit Int64, the same width as the long position passed to PlayFromFile. The
        /// value can therefore be fed back as a position without truncation.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetProgressPlayFromFile")]
        public extern static Int64 GetProgressPlayFromFile();

        /// <summary>
        /// volume is a double. Most other volume setters in this class take Single, so a float
        /// variable passed here widens implicitly, while passing a double to a Single parameter
        /// needs an explicit cast.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FXAdjustVolume")]
        public extern static void FXAdjustVolume(double volume);

        // Buffer Playback
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetAsyncDefaults")]
        public extern static void SetAsyncDefaults(Single volume, int firstValue, int secondValue);

        /// <summary>
        /// Selects the device by Guid, plus an IntPtr handle. The byte[] is pinned and passed as a
        /// pointer only for the duration of the call. length must not exceed buffer.Length, because
        /// native code sees only the pointer and this count.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayBufferAsync")]
        public extern static void PlayBufferAsync(IntPtr handle, Guid deviceId, byte[] buffer, int length, double volume);

        /// <summary>
        /// The name-based form of PlayBufferAsync. It takes a device string instead of a handle and
        /// Guid, and adds a trailing bool. The same buffer rule applies: length must not exceed
        /// buffer.Length.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayBufferAsyncDS")]
        public extern static void PlayBufferAsyncDS(String device, byte[] buffer, int length, double volume, bool flag);

        // File Playback
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayFileAsyncDS")]
        public extern static void PlayFileAsyncDS(String device, String fileName, int firstValue, int secondValue, double volume, bool flag);

        /// <summary>
        /// The Guid form of PlayFileAsyncDS, with the IntPtr handle and Guid first and no trailing
        /// bool. The two ints and the double volume keep the same order as in PlayFileAsyncDS.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayFileAsync")]
        public extern static void PlayFileAsync(IntPtr handle, Guid deviceId, String fileName, int firstValue, int secondValue, double volume);

        /// <summary>
        /// Takes a device name, a file name, a double volume and a bool, with no int pair, unlike
        /// PlayFileAsyncDS. Both strings are marshaled as UTF-16 pointers valid only during the
        /// call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlayAsyncAnyFile")]
        public extern static void PlayAsyncAnyFile(String device, String fileName, double volume, bool flag);

        /// <summary>
        /// Takes no arguments, so it cannot target a single playback started by the PlayBufferAsync
        /// or PlayFileAsync family.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopAllAsync")]
        public extern static void StopAllAsync();

        // Engine status
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsRunning")]
        public extern static bool IsRunning();

        /// <summary>
        /// The bool result is unmarshaled from a 4-byte BOOL by default, with any nonzero value
        /// read as true.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsMissingDriver")]
        public extern static bool IsMissingDriver();

        /// <summary>
        /// Returns a BOOL converted to a managed bool. It pairs with StopAllAsync as the only
        /// status query for the asynchronous playback calls.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsPlayingAsync")]
        public extern static bool IsPlayingAsync();

        // Current Morph Values
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetCurrentValues")]
        public extern static void GetCurrentValues(out Single firstValue, out Single secondValue);

        /// <summary>
        /// Same shape as GetCurrentValues. Both out parameters are passed as pointers to 4-byte
        /// floats, and both are written before the call returns to managed code.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetPostVSTValues")]
        public extern static void GetPostVSTValues(out Single firstValue, out Single secondValue);

        /// <summary>
        /// A third getter with the same two out Single parameters. The caller must supply two float
        /// variables, and their earlier contents are not passed in.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetPostOffsetRawValues")]
        public extern static void GetPostOffsetRawValues(out Single firstValue, out Single secondValue);

        // Voice Effects
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangePitch")]
        public extern static void ChangePitch(Single pitch);

        /// <summary>
        /// Takes two 4-byte floats by value, timbre first and then strength. Swapping them still
        /// compiles because both have the same type.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangeTimbre")]
        public extern static void ChangeTimbre(Single timbre, Single strength);

        /// <summary>
        /// bands is pinned and passed as a pointer to its first element, with count as the element
        /// count. count must not exceed bands.Length. For example, an array of 10 bands passed with
        /// count 12 would let native code read two floats past the end.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangeEQ")]
        public extern static void ChangeEQ(Single[] bands, int count);

        /// <summary>
        /// Uses the same array-plus-count convention as ChangeEQ: count must not exceed
        /// envelope.Length, since the native side receives no other length information.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangeSpectralEnvelope")]
        public extern static void ChangeSpectralEnvelope(Single[] envelope, int count);

        // Voice Recording
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartRecordFromMic")]
        public extern static int StartRecordFromMic(String fileName, Guid deviceId, ref MorphData settings, int seconds, bool flag, Single sampleRate, int bitsPerSample, int channels);

        /// <summary>
        /// Returns an int status, unlike most setters here. MorphData is passed by reference, so native
        /// code may write back into the caller's struct. Compare the result with the ErrorCode
        /// constants below.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartRecordFromMicDS")]
        public extern static int StartRecordFromMicDS(String fileName, String device, ref MorphData settings, int seconds, bool flag, Single sampleRate, int bitsPerSample, int channels, bool secondFlag);

        /// <summary>
        /// Takes no arguments, so it ends whatever recording StartRecordFromMic or
        /// StartRecordFromMicDS began inside the DLL.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopRecordFromMic")]
        public extern static void StopRecordFromMic();

        /// <summary>
        /// Parameterless, like StopRecordFromMic. This class declares no resume counterpart.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PauseRecordFromMic")]
        public extern static void PauseRecordFromMic();

        /// <summary>
        /// Returns a 4-byte float by value. Unlike the GetCurrentValues family, it needs no out
        /// variables.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetCurrentRecordFromMicVolume")]
        public extern static float GetCurrentRecordFromMicVolume();

        /// <summary>
        /// Returns a float. It reads back the same kind of value that SetRecordVolume below writes.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetRecordVolume")]
        public extern static float GetRecordVolume();

        /// <summary>
        /// The setter paired with GetRecordVolume. The float is passed by value and is not
        /// range-checked on the managed side.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetRecordVolume")]
        public extern static void SetRecordVolume(float volume);

        // Learning
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitLearning")]
        public extern static void InitLearning(out int result, Single firstValue, byte[] buffer, int length, Single secondValue, int thirdValue, int fourthValue);

        /// <summary>
        /// Takes no argument, unlike FreePresetLearning, which takes an IntPtr. It therefore acts
        /// on state kept inside the DLL rather than on a pointer the caller holds.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeLearning")]
        public extern static void FreeLearning();

        /// <summary>
        /// Passes two byte arrays, each with its own length. Each length must not exceed its
        /// array's Length. Both arrays are pinned only for the call. MorphData is passed by ref, so
        /// native code may write into the caller's struct. The bool result is unmarshaled from a
        /// 4-byte BOOL.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartLearning")]
        public extern static bool StartLearning(byte[] sourceBuffer, int sourceLength, ref MorphData settings, byte[] targetBuffer, int targetLength, IntPtr handle);

        /// <summary>
        /// A shorter form of StartLearning. It takes only the source buffer and its length plus the
        /// ref MorphData, with no target buffer and no handle.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartLearning2")]
        public extern static bool StartLearning2(byte[] sourceBuffer, int sourceLength, ref MorphData settings);

        /// <summary>
        /// learning is an opaque native pointer that the managed side only passes through. The bool
        /// result comes back from a 4-byte BOOL.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DoIteration")]
        public extern static bool DoIteration(IntPtr learning);

        /// <summary>
        /// The preset is written into the caller's MorphData through ref, so the struct layout must match
        /// the native side.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLearningPreset")]
        public extern static void GetLearningPreset(IntPtr learning, ref MorphData settings);

        /// <summary>
        /// Returns a plain int for the given learning pointer. Nothing here converts the pointer or
        /// checks it against IntPtr.Zero before the call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLearningIterationSize")]
        public extern static int GetLearningIterationSize(IntPtr learning);

        /// <summary>
        /// data is pinned and native code writes straight into it; [Out] marks that direction.
        /// length must not exceed data.Length. For example, new byte[256] with length 300 would let
        /// native code write 44 bytes past the array.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLearningIterationData")]
        public extern static void GetLearningIterationData(IntPtr learning, [Out] byte[] data, int length);

        /// <summary>
        /// Takes the same opaque IntPtr as DoIteration and the other learning getters. The managed
        /// side keeps no record of it, so tracking which pointer has been passed here is up to the
        /// caller.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreePresetLearning")]
        public extern static void FreePresetLearning(IntPtr learning);

        // Static Filters
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangeFormantEnvelope")]
        public extern static void ChangeFormantEnvelope(Single[] sourceFirst, Single[] sourceSecond, int sourceCount, Single[] targetFirst, Single[] targetSecond, int targetCount, Single firstValue, Single secondValue);

        // Custom filter ops
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearCustomVoiceOps")]
        public extern static void ClearCustomVoiceOps();

        /// <summary>
        /// Each call passes one CustomVoiceOp by reference. ClearCustomVoiceOps empties the whole list, so
        /// clear first and then add, or the ops pile up across calls.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AddCustomVoiceOp")]
        public extern static void AddCustomVoiceOp(ref CustomVoiceOp operation);

        /// <summary>
        /// monotone crosses as a 4-byte BOOL. This is the only parameter, so the call simply
        /// switches the setting on or off.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangeMonotone")]
        public extern static void ChangeMonotone(bool monotone);

        /// <summary>
        /// Takes a single BOOL. No getter is declared, so managed code must keep its own record of
        /// the last value it passed.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CustomHideSpectrum")]
        public extern static void CustomHideSpectrum(bool hide);

        // Post Morph Effects
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearPostEffectsList")]
        public extern static void ClearPostEffectsList();

        /// <summary>
        /// Same clear-then-add pattern as the custom voice ops, with PostEffectData structs whose layout must
        /// match the native side.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AddPostEffect")]
        public extern static void AddPostEffect(ref PostEffectData effect);

        // Background Sound
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetBackgroundSound")]
        public extern static void SetBackgroundSound(byte[] buffer, int length);

        /// <summary>
        /// Takes no arguments. SetBackgroundSound and SetBackgroundSoundBuffer both take a byte
        /// array and an int length, and they bind to different exports.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearBackgroundSound")]
        public extern static void ClearBackgroundSound();

        // Bypass
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearTranslation")]
        public extern static void ClearTranslation();

        /// <summary>
        /// active is marshaled as a 4-byte BOOL. No getter is declared, so the current status
        /// cannot be read back through this class.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetTranslationStatus")]
        public extern static void SetTranslationStatus(bool active);

        /// <summary>
        /// Passes a byte array and its length. The array is pinned only for the call, and length
        /// must not exceed buffer.Length.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AddTranslation")]
        public extern static void AddTranslation(byte[] buffer, int length);

        /// <summary>
        /// Eight positional parameters in the order int, bool, bool, int, bool, bool, int, int.
        /// Because neighbours share types, swapping two of them still compiles, and only the
        /// position tells native code which is which.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetTranslationInfo")]
        public extern static void SetTranslationInfo(int firstValue, bool firstFlag, bool secondFlag, int secondValue, bool thirdFlag, bool fourthFlag, int thirdValue, int fourthValue);

        // Background Sound
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetBackgroundSoundBuffer")]
        public extern static void SetBackgroundSoundBuffer(byte[] buffer, int length);

        /// <summary>
        /// fileName is marshaled as a null-terminated UTF-16 pointer. The export receives only that
        /// pointer for the duration of the call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetBackgroundFile")]
        public extern static void SetBackgroundFile(String fileName);

        /// <summary>
        /// Takes a 4-byte Single. It is not range-checked before it reaches native code.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetBackgroundSoundVolume")]
        public extern static void SetBackgroundSoundVolume(Single volume);

        /// <summary>
        /// Parameterless. Any source it plays can only come from an earlier SetBackgroundSound,
        /// SetBackgroundSoundBuffer or SetBackgroundFile call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartBackgroundSound")]
        public extern static void StartBackgroundSound();

        /// <summary>
        /// Takes no arguments. It is the counterpart of StartBackgroundSound.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopBackgroundSound")]
        public extern static void StopBackgroundSound();

        // Extra Playback
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetFileStreamingFile")]
        public extern static void SetFileStreamingFile(String fileName, DoneCallback callback);

        /// <summary>
        /// volume is a Single, while FXAdjustVolume takes a double. A double value needs an
        /// explicit cast to be passed here.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetFileStreamingVolume")]
        public extern static void SetFileStreamingVolume(Single volume);

        /// <summary>
        /// position is a 64-bit long. Like StartOffsetRawStreaming, no file argument is passed, so
        /// the file comes from SetFileStreamingFile.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartFileStreaming")]
        public extern static void StartFileStreaming(long position);

        /// <summary>
        /// Ends the stream. The DoneCallback delegate passed to SetFileStreamingFile must stay referenced
        /// until this point.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopFileStreaming")]
        public extern static void StopFileStreaming();

        /// <summary>
        /// Parameterless, like StopFileStreaming. The class declares no separate resume entry
        /// point.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PauseFileStreaming")]
        public extern static void PauseFileStreaming();

        /// <summary>
        /// Returns an int rather than a bool, so the raw native value reaches the caller
        /// unconverted. A test for nonzero must be written explicitly.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsFileStreaming")]
        public extern static int IsFileStreaming();

        /// <summary>
        /// Takes one BOOL. It is declared separately from StartOffsetRawStreaming and
        /// StopOffsetRawStreaming, which take no arguments.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetOffsetRawStreamingActive")]
        public extern static void SetOffsetRawStreamingActive(bool active);

        /// <summary>
        /// The DoneCallback has the same lifetime rule as the other callbacks: hold a managed
        /// reference to it.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetOffsetRawStreamingFile")]
        public extern static void SetOffsetRawStreamingFile(String fileName, DoneCallback callback);

        /// <summary>
        /// Parameterless. It is the counterpart of SetOffsetRawStreamingFile, which opens a file by
        /// name.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloseOffsetRawStreamingFile")]
        public extern static void CloseOffsetRawStreamingFile();

        /// <summary>
        /// Takes a 4-byte float by value. This is the offset-raw counterpart of
        /// SetFileStreamingVolume.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetOffsetRawStreamingVolume")]
        public extern static void SetOffsetRawStreamingVolume(Single volume);

        /// <summary>
        /// Takes two 64-bit longs, start then end. Both have the same type, so reversing them
        /// compiles without warning.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetOffsetRawPlayRange")]
        public extern static void SetOffsetRawPlayRange(long start, long end);

        /// <summary>
        /// Takes no parameters. The file, volume and range it uses can only come from the earlier
        /// SetOffsetRaw calls.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StartOffsetRawStreaming")]
        public extern static void StartOffsetRawStreaming();

        /// <summary>
        /// Takes no arguments. It is the counterpart of StartOffsetRawStreaming.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StopOffsetRawStreaming")]
        public extern static void StopOffsetRawStreaming();

        /// <summary>
        /// Parameterless, matching the pause entry points for file playback and file streaming.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PauseOffsetRawStreaming")]
        public extern static void PauseOffsetRawStreaming();

        /// <summary>
        /// Returns an Int64, the same width as the start and end passed to SetOffsetRawPlayRange.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetOffsetRawStreamingPosition")]
        public extern static Int64 GetOffsetRawStreamingPosition();

        /// <summary>
        /// length is an Int64, while a byte array's Length is an int. The value passed must still
        /// not exceed buffer.Length. The array is pinned only for the call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetTargetVoiceBuffer")]
        public extern static void SetTargetVoiceBuffer(byte[] buffer, Int64 length);

        // VST Effects
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "LoadVSTModule")]
        public extern static bool LoadVSTModule(IntPtr handle, String path);

        /// <summary>
        /// The bool result comes from a 4-byte BOOL. It is the counterpart of LoadVSTModule, which
        /// takes an IntPtr handle and a UTF-16 path string.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UnloadVSTModule")]
        public extern static bool UnloadVSTModule();

        /// <summary>
        /// active is passed as a 4-byte BOOL. This setter belongs to the non-recording VST chain;
        /// its recording twin is RecordingSetVSTActive.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetVSTActive")]
        public extern static void SetVSTActive(bool active);

        /// <summary>
        /// VSTFilter is passed by reference, and false reports that the filter was not added.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AddVSTFilter")]
        public extern static bool AddVSTFilter(ref VSTFilter filter);

        /// <summary>
        /// Takes no arguments, so every filter added through AddVSTFilter is addressed at once
        /// rather than by index.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RemoveAllVSTFilters")]
        public extern static void RemoveAllVSTFilters();

        /// <summary>
        /// Parameterless and void, so the managed side gets nothing back from this call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateVSTFilterStatus")]
        public extern static void UpdateVSTFilterStatus();

        /// <summary>
        /// Returns a bool from a 4-byte BOOL. It is the only query in the non-recording VST group.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CheckVSTFilterChange")]
        public extern static bool CheckVSTFilterChange();

        /// <summary>
        /// index is a plain int that selects an entry. The managed side does no bounds check, so an
        /// out-of-range index reaches native code unchanged.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ToggleVSTBypass")]
        public extern static void ToggleVSTBypass(int index, bool bypass);

        /// <summary>
        /// Takes an int index and a 4-byte float gain. Neither is validated before the call.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetVSTGain")]
        public extern static void SetVSTGain(int index, float gain);

        /// <summary>
        /// Same shape as SetVSTGain: an index, then a float mix value passed by value.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetVSTMix")]
        public extern static void SetVSTMix(int index, float mix);

        /// <summary>
        /// The master-level counterpart of ToggleVSTBypass. It takes only a BOOL and no index.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetVSTMasterBypass")]
        public extern static void SetVSTMasterBypass(bool bypass);

        /// <summary>
        /// Takes a single float, with no index. It is the master counterpart of SetVSTGain.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetVSTMasterGain")]
        public extern static void SetVSTMasterGain(float gain);

        /// <summary>
        /// Takes a single float mix. It is the master counterpart of SetVSTMix.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetVSTMasterMix")]
        public extern static void SetVSTMasterMix(float mix);

        // Recording VST Effects
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingLoadVSTModule")]
        public extern static bool RecordingLoadVSTModule(IntPtr handle, String path);

        /// <summary>
        /// The recording counterpart of UnloadVSTModule. It binds to a separate export but has the
        /// same signature.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingUnloadVSTModule")]
        public extern static bool RecordingUnloadVSTModule();

        /// <summary>
        /// Same signature as SetVSTActive, bound to the separate RecordingSetVSTActive export.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingSetVSTActive")]
        public extern static void RecordingSetVSTActive(bool active);

        /// <summary>
        /// Same VSTFilter layout rule as AddVSTFilter.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingAddVSTFilter")]
        public extern static bool RecordingAddVSTFilter(ref VSTFilter filter);

        /// <summary>
        /// Takes no arguments. It addresses the filters added through RecordingAddVSTFilter as a
        /// whole.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingRemoveAllVSTFilters")]
        public extern static void RecordingRemoveAllVSTFilters();

        /// <summary>
        /// Parameterless and void, like UpdateVSTFilterStatus. No recording counterpart of
        /// CheckVSTFilterChange is declared.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingUpdateVSTFilterStatus")]
        public extern static void RecordingUpdateVSTFilterStatus();

        /// <summary>
        /// index is unchecked on the managed side, exactly as in ToggleVSTBypass.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingToggleVSTBypass")]
        public extern static void RecordingToggleVSTBypass(int index, bool bypass);

        /// <summary>
        /// An int index and a float gain, mirroring SetVSTGain for the recording chain.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingSetVSTGain")]
        public extern static void RecordingSetVSTGain(int index, float gain);

        /// <summary>
        /// An int index and a float mix, mirroring SetVSTMix for the recording chain.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingSetVSTMix")]
        public extern static void RecordingSetVSTMix(int index, float mix);

        /// <summary>
        /// Takes one BOOL and no index. It mirrors SetVSTMasterBypass for the recording chain.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingSetVSTMasterBypass")]
        public extern static void RecordingSetVSTMasterBypass(bool bypass);

        /// <summary>
        /// A single float, mirroring SetVSTMasterGain.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingSetVSTMasterGain")]
        public extern static void RecordingSetVSTMasterGain(float gain);

        /// <summary>
        /// A single float, mirroring SetVSTMasterMix. This is the last of the recording VST entry
        /// points.
        /// </summary>
        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingSetVSTMasterMix")]
        public extern static void RecordingSetVSTMasterMix(float mix);

        // T/D Mode

        [DllImport("MorphSupport.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChangeTDMode")]
        public extern static void ChangeTDMode(bool mode);

        // predefine some generic error codes
        public const int ErrorCode1 = 0x1;
        /// <summary>
        /// The error codes run 1 to 7 in sequence and are not bit flags, so compare them with ==.
        /// Testing with &amp; would fail: 3 &amp; ErrorCode1 is nonzero and 3 &amp; ErrorCode2 is
        /// nonzero, so 3 would seem to match both.
        /// </summary>
        public const int ErrorCode2 = 0x2;
        public const int ErrorCode3 = 0x3;
        public const int ErrorCode4 = 0x4;
        public const int ErrorCode5 = 0x5;
        public const int ErrorCode6 = 0x6;
        public const int ErrorCode7 = 0x7;

        // specific flags
        public const int FlagBit0 = 0x1;
        /// <summary>
        /// Each FlagBit is a distinct power of two, so flags combine with | and are tested with
        /// &amp;. For example, FlagBit1 | FlagBit4 is 0x2 | 0x10 = 0x12, and (0x12 &amp; FlagBit4)
        /// != 0 holds while (0x12 &amp; FlagBit0) == 0.
        /// </summary>
        public const int FlagBit1 = 0x2;
        public const int FlagBit2 = 0x4;
        public const int FlagBit3 = 0x8;
        public const int FlagBit4 = 0x10;
        public const int FlagBit5 = 0x20;
        public const int FlagBit6 = 0x40;
        public const int FlagBit7 = 0x80;
        /// <summary>
        /// FlagBit8 is 0x100, or 256, so a value holding every flag from FlagBit0 through FlagBit8
        /// (0x1FF) no longer fits in a byte.
        /// </summary>
        public const int FlagBit8 = 0x100;
    }
}
