using System;


namespace ZalriDor.VoiceMorph
{
    /// All 79 Photon preferences
    /// IMPORTANT: Don't remove, rename, or reorder - the ordinal values are saved to the registry
    public enum PrefKey
    {
        /// Main window position
        AppLocation,     	     //  0 
        /// Main window dimensions
        AppSize,		     //  1
        /// Main window min size
        AppMinSize,		     //  2
        /// Main window state
        AppWindowState,		     //  3
        /// Pitch shift value
        PitchShift,		     //  4
        /// FFT Frame value
        FFTFrame,		     //  5
        /// STFT value
        STFT,			     //  6
        /// Timbre shift value
        TimbreShift,		     //  7
        /// Timbre strength value
        TimbreStrength,	     //  8
        /// Currently visible tab
        ViewMode,		     //  9
        /// Minimized to mini mode
        IsCompactMode,		     // 10 
        /// Saved normal main window size
        PreCompactSize,	     // 11
        /// Saved normal main window Min size
        PreCompactMinSize,	     // 12
        /// Selected skin name
        SkinName,		     // 13
        /// Main window opacity value
        MaxOpacity,		     // 14 
        /// Equalizer band values
        EQBand30,
        /// <summary>
        /// EQBand30 is ordinal 15, so these run from 16 (60 Hz) to 24 (16000 Hz), just before
        /// TempDir at 25.
        /// </summary>
        EQBand60,
        EQBand125,
        EQBand250,
        EQBand500,
        EQBand1000,
        EQBand2000,
        EQBand4000,
        EQBand8000,
        EQBand16000,
        /// Temp working directory
        TempDir,                     // 25
        /// Mute before morph
        MuteMicrophone,
        /// Run Audio Engine on startup
        AudioEngineOn,
        /// Run Duplex mode on startup
        DuplexOn,
        /// When to load speech engine
        LoadOnStartup,
        /// Playback device name
        PlaybackDevice,
        /// Record device name
        RecordDevice,
        /// Memory Duplex buffer size
        FullDuplexDelay,
        /// Enable Push-To-Talk
        TalkKeyOn,
        /// Virtual key value for TalkKey
        TalkKeyValue,
        /// The last preset loaded
        LastPreset,
        /// A morph amount of less than this will pass thorugh without morphing
        MorphThreshold, // 36
        /// Echo Cancel value
        EchoCancel,   // 37
        /// Remind me next time?
        TipOfDay,     //38
        /// Which tip was last displayed
        TipOfDayIndex, //39
        /// Play & Pause hot keys on/off
        KMSFListenOn,   //40
        /// Play & Pause hot keys
        KMSFListenValue,//41
        ///Play&Stop
        KMSFPlayOn,
        /// <summary>
        /// Hot-key keys come in On/Value pairs with the On flag first, so KMSFPlayOn is 42 and
        /// KMSFPlayValue is 43.
        /// </summary>
        KMSFPlayValue,
        ///Next Fx
        KMSFNextOn,
        KMSFNextValue,
        ///Previous Fx
        KMSFPrevOn,
        KMSFPrevValue,
        //Morph Now!!
        KMAListenOn,
        KMAListenValue,
        //Morph Next Clip!!
        KMANextOn,
        KMANextValue,
        //Morph Previous Clip!!
        KMAPrevOn,    //52
        KMAPrevValue,  //53
        //CurTime
        KMCCurTimeOn,
        /// <summary>
        /// KMCCurTimeOn is 54 and KMCCurTimeValue is 55, the last hot-key pair.
        /// </summary>
        KMCCurTimeValue,
        /// Show/Hide FX
        EchoEffect,
        /// <summary>
        /// EchoEffect is 56, and the show/hide flags run through TremoloEffect at 75.
        /// </summary>
        ReverbEffect,
        ChorusEffect,
        NoiseEffect,
        MonotoneEffect,
        HypertoneEffect,
        VibratoEffect,
        GravelEffect,
        BreathyEffect,
        HarmonyEffect,
        /// <summary>
        /// Use24HourClock is not an effect, but it holds ordinal 66 inside this run and must stay
        /// here.
        /// </summary>
        Use24HourClock,
        BackgroundEffect,
        ResampleEffect,
        PhaserEffect,
        NasalEffect,
        MungeEffect,
        GapperEffect,
        LowPassEffect,
        ZanyEffect,
        /// <summary>
        /// After TremoloEffect (75) come ConnectionPrompt at 76 through SuppressScreechTest at 78,
        /// so new keys go only at the end.
        /// </summary>
        TremoloEffect,
        /// Whether the disconnected-sound-playback warning is shown.
        ConnectionPrompt,
        // Whether or not to automatically compensate for volume
        AutoDetectVolume,
        // Whether or not to suppress the low-pitched tone test for 
        // monkey screeches
        SuppressScreechTest,
        // Whether the player shuffles its list
        Shuffle,
        // Whether the player starts its list by itself
        AutoPlay
    };
}
