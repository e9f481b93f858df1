using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Voice/morph settings passed by reference to InitializeMorphEngine, StartRecordFromMic,
    /// StartLearning and OffsetRenderSetVoice, and filled by GetLearningPreset. Each bool crosses as a
    /// 4-byte BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MorphData
    {
        public float m_overallMorph;
        public float m_vowelMorph;
        public float m_consonantMorph;
        public float m_pitch;
        public float m_loPitch;
        public float m_hiPitch;
        public int m_pitchOrder;
        public bool m_morphEnabled;
        public int m_morphFilter;
        public bool m_smoothOctaves;
        public bool m_smoothPitch;
    }

    /// <summary>
    /// A talk or watch key: the Windows virtual-key code of the main key plus the SHIFT and CNTRL
    /// modifiers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KeyData
    {
        public int m_keyCode;
        public bool m_shift;
        public bool m_control;
    }

    /// <summary>
    /// One post-morph effect for AddPostEffect and OffsetRenderSetPostEffect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PostEffectData
    {
        public int m_effectType;
        public float m_decayTime;
        public float m_delayTime;
        public float m_distortionLevel;
        public float m_dryLevel;
        public float m_mix;
        public float m_reverbFactor;
        public float m_wetLevel;
        public bool m_on;
        public bool m_playBackground;
    }

    /// <summary>
    /// A custom-voice operation for AddCustomVoiceOp and OffsetRenderSetCustomVoice.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CustomVoiceOp
    {
    }

    /// <summary>
    /// A VST filter for AddVSTFilter, RecordingAddVSTFilter and OffsetRenderAddVSTFilter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VSTFilter
    {
    }

    /// <summary>
    /// Called by the engine when a key registered with SetKeyCallback goes down (press 1) or up
    /// (press 0); index is the id it was registered with.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void KeyCallback(int index, int press);

    /// <summary>
    /// Called by the engine when a sound effect, a file playback or a rendered segment ends.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DoneCallback();
}
