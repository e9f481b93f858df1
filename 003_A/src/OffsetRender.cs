/*
 * Declares the entry points of a native audio renderer in MorphSupport.dll. The renderer is driven
 * through an opaque handle: OffsetRenderInit returns it, every other call takes it as its first
 * argument, and OffsetRenderClose takes it last. Between those calls, callers set volume, voice,
 * post effects, translation data and a VST filter chain, then render segments of a file, and
 * OffsetRenderAbort stops a render. Strings cross as UTF-16 because every declaration uses
 * CharSet.Unicode.
 */
namespace A
{
    /// <summary>
    /// Holds only static extern methods and no state, so each caller must keep its own handle.
    /// </summary>
    public class OffsetRender
    {
        /// <summary>
        /// The handle comes back as a bare IntPtr rather than a SafeHandle, so nothing here frees
        /// it; the caller must pass it to OffsetRenderClose.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern System.IntPtr OffsetRenderInit();

		/// <summary>
		/// Ends the life of the handle from OffsetRenderInit; release it here once instead of
		/// relying on finalization.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderClose(System.IntPtr renderer);

		/// <summary>
		/// Returns a 64-bit position, the same width as the start and end arguments of
		/// OffsetRenderSegment.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern long OffsetRenderGetCurrentPosition(System.IntPtr renderer);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern long OffsetRenderSetVolume(System.IntPtr renderer, float volume);

		/// <summary>
		/// Eleven arguments are matched by position with the native signature, and every int is
		/// 32-bit, so adding, removing or reordering one here breaks the call without any compile
		/// error.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderInitRenderToFile(System.IntPtr renderer, string sourceFile, string targetFile, string formatName, string formatOptions, int sampleRate, int channels, int bitsPerSample, int bitRate, int quality, int flags);

		/// <summary>
		/// The struct is passed by pointer, so the field order and sizes of MorphData must match the
		/// native layout. The same holds for PostEffectData, CustomVoiceOp and VSTFilter below.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool OffsetRenderSetVoice(System.IntPtr renderer, ref MorphData voice);

		/// <summary>
		/// The int result is passed through unchanged; this class does not interpret it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern int OffsetRenderClearPostEffects(System.IntPtr renderer);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern int OffsetRenderSetPostEffect(System.IntPtr renderer, ref PostEffectData effect);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetCustomVoice(System.IntPtr renderer, ref CustomVoiceOp customVoice);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderClearTranslation(System.IntPtr renderer);

		/// <summary>
		/// A managed bool is marshaled as a 4-byte Win32 BOOL by default, in this call and in every
		/// other bool parameter and return in the class.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetTranslationStatus(System.IntPtr renderer, bool enabled);

		/// <summary>
		/// Four bools and three ints are passed by position only, so swapping two arguments of the
		/// same type still compiles but sends different settings.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetTranslationInfo(System.IntPtr renderer, int index, bool option1, bool option2, int value1, bool option3, bool option4, int value2, int value3);

		/// <summary>
		/// The array is passed as a pointer to its first element, and length is not checked against
		/// data.Length, so it must not be larger than the array.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderAddTranslation(System.IntPtr renderer, byte[] data, int length);

		/// <summary>
		/// The module is loaded with a window handle alongside the path.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool OffsetRenderLoadVSTModule(System.IntPtr renderer, System.IntPtr windowHandle, string modulePath);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool OffsetRenderUnloadVSTModule(System.IntPtr renderer);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetVSTActive(System.IntPtr renderer, bool active);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool OffsetRenderAddVSTFilter(System.IntPtr renderer, ref VSTFilter filter);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderRemoveAllVSTFilters(System.IntPtr renderer);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderUpdateVSTFilterStatus(System.IntPtr renderer);

		/// <summary>
		/// The methods taking an index act on one filter in the chain, while the Master variants
		/// below act on the whole chain.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderToggleVSTBypass(System.IntPtr renderer, int index, bool bypass);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetVSTGain(System.IntPtr renderer, int index, float gain);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetVSTMix(System.IntPtr renderer, int index, float mix);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetVSTMasterBypass(System.IntPtr renderer, bool bypass);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetVSTMasterGain(System.IntPtr renderer, float gain);

		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSetVSTMasterMix(System.IntPtr renderer, float mix);

		/// <summary>
		/// The count is passed as given, with no range check on this side.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetPreRenderSegment(System.IntPtr renderer, int count);

		/// <summary>
		/// The callback is marshaled as a native function pointer. Native code does not keep the
		/// delegate alive, so the caller must hold a reference to it until the render finishes or
		/// the garbage collector may collect it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderSegment(System.IntPtr renderer, string file, long start, long end, bool flag, DoneCallback callback);

		/// <summary>
		/// Uses the same handle as OffsetRenderSegment, giving another caller a way to stop a
		/// render.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("MorphSupport.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OffsetRenderAbort(System.IntPtr renderer);
    }
}
