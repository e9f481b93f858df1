using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriDor.MorphGlue;
using ZalriDor.VoiceMorph;

namespace A
{
	/// <summary>
	/// The morph engine as the program uses it: a thin layer over MorphSupport that starts the
	/// engine from the stored preferences and passes voice values, sounds and hot keys on to it.
	/// </summary>
	public class MorphEngine
	{
		// Callbacks handed to native code must stay referenced while it may call them.
		private DoneCallback effectDone;

		/// <summary>
		/// Playback devices, as NamedId items. drivers lists the playback drivers instead, with
		/// flag handed on to the engine.
		/// </summary>
		public static ArrayList GetPlaybackDevices(bool drivers, bool flag)
		{
			IntPtr list;
			int count;
			if (drivers)
				MorphSupport.GetPlaybackDrivers(flag, out list, out count);
			else
				MorphSupport.GetPlaybackDevices(out list, out count);
			return ReadDevices(list, count, new ArrayList());
		}

		/// <summary>
		/// Capture devices (or capture drivers), followed by the WDM capture drivers when wdm is
		/// set.
		/// </summary>
		public static ArrayList GetCaptureDevices(bool drivers, bool flag, bool wdm)
		{
			IntPtr list;
			int count;
			if (drivers)
				MorphSupport.GetAudioCaptureDrivers(flag, out list, out count);
			else
				MorphSupport.GetCaptureDevices(out list, out count);
			ArrayList items = ReadDevices(list, count, new ArrayList());
			if (wdm)
			{
				MorphSupport.GetWDMAudioCaptureDrivers(out list, out count);
				ReadDevices(list, count, items);
			}
			return items;
		}

		/// <summary>
		/// Each entry is a 16-byte device id followed by a pointer to its NUL-terminated name.
		/// </summary>
		private static ArrayList ReadDevices(IntPtr list, int count, ArrayList items)
		{
			int size = 16 + IntPtr.Size;
			for (int i = 0; i < count; i++)
			{
				IntPtr entry = new IntPtr(list.ToInt64() + i * size);
				byte[] id = new byte[16];
				Marshal.Copy(entry, id, 0, 16);
				NamedId item = new NamedId();
				item.Id = new Guid(id);
				item.Name = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(entry, 16));
				items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// Initialises the engine on the stored devices and settings, applies the stored switches
		/// and post effects and starts it when the engine is on.
		/// </summary>
		public void Open(Control owner)
		{
			AppPrefs prefs = AppPrefs.Instance;
			MorphData settings = new MorphData();
			settings.m_overallMorph = 1.0F;
			settings.m_pitch = prefs.PitchShift;
			settings.m_morphEnabled = true;
			MorphSupport.InitializeMorphEngine(owner.Handle, prefs.RecordDevice, prefs.PlaybackDevice, ref settings,
				prefs.DuplexOn, prefs.EchoCancel, prefs.FullDuplexDelay, prefs.FFTFrame, prefs.STFT);
			MorphSupport.MorphThreshold(prefs.MorphThreshold);
			MorphSupport.SetFullDuplex(prefs.DuplexOn);
			MorphSupport.MuteMic(prefs.MuteMicrophone);
			MorphSupport.ClearPostEffectsList();
			foreach (EffectType type in Enum.GetValues(typeof(EffectType)))
			{
				PostEffect effect = prefs.GetPostEffect(type);
				if (effect != null)
					AddPostEffect(effect);
			}
			if (prefs.AudioEngineOn)
				MorphSupport.Start();
		}

		public void Close()
		{
			MorphSupport.ShutDownMorphEngine();
		}

		public void SetListen(bool on)
		{
			MorphSupport.SetFullDuplex(on);
		}

		public void SetMute(bool mute)
		{
			MorphSupport.MuteMic(mute);
		}

		/// <summary>
		/// Applies a preset's pitch, timbre and equalizer.
		/// </summary>
		public void SetVoice(PresetItem preset)
		{
			MorphSupport.ChangePitch(preset.PitchShift);
			MorphSupport.ChangeTimbre(preset.Timbre, preset.TimbreStrength);
			if (preset.EQ != null)
				SetEqualizer(preset.EQ.GetBandValues());
		}

		public void SetEqualizer(int[] bands)
		{
			float[] values = new float[bands.Length];
			for (int i = 0; i < bands.Length; i++)
				values[i] = bands[i];
			MorphSupport.ChangeEQ(values, values.Length);
		}

		private void AddPostEffect(PostEffect effect)
		{
			PostEffectData native = new PostEffectData();
			native.m_effectType = (int)effect.EffectsType;
			native.m_decayTime = effect.DecayTime;
			native.m_delayTime = effect.DelayTime;
			native.m_distortionLevel = effect.DistortionLevel;
			native.m_dryLevel = effect.DryLevel;
			native.m_mix = effect.Mix;
			native.m_reverbFactor = effect.ReverbFactor;
			native.m_wetLevel = effect.WetLevel;
			native.m_on = effect.On;
			native.m_playBackground = effect.PlayBackground;
			MorphSupport.AddPostEffect(ref native);
		}

		/// <summary>
		/// Plays header-less samples on a playback device.
		/// </summary>
		public void PlayBuffer(Control owner, Guid device, byte[] samples, double volume)
		{
			MorphSupport.PlayBufferAsync(owner.Handle, device, samples, samples.Length, volume);
		}

		/// <summary>
		/// Plays samples as a sound effect; done is called when it ends.
		/// </summary>
		public void PlaySoundEffect(byte[] samples, bool loop, double volume, DoneCallback done)
		{
			effectDone = done;
			MorphSupport.FXAdjustVolume(volume);
			MorphSupport.PlaySoundEffect(samples, samples.Length, loop, done);
		}

		/// <summary>
		/// Stops every sound started by the buffer playback.
		/// </summary>
		public void StopPlayback()
		{
			MorphSupport.StopAllAsync();
		}

		/// <summary>
		/// Clears every registered hot key.
		/// </summary>
		public void ClearHotKeys()
		{
			MorphSupport.ClearWatchKeys();
		}

		/// <summary>
		/// Registers a hot key. keys is a key sequence as HotKeyDialog builds it: one key (a letter, a
		/// digit, a function key or another key name) plus SHIFT and CNTRL.
		/// </summary>
		public void RegisterHotKey(Control owner, int id, string keys, KeyCallback callback)
		{
			KeyData key = new KeyData();
			foreach (string part in keys.Split(' '))
			{
				Keys code;
				if (part == "SHIFT")
					key.m_shift = true;
				else if (part == "CNTRL")
					key.m_control = true;
				else if (part.Length == 1 && Char.IsDigit(part[0]))
					key.m_keyCode = (int)Keys.D0 + (part[0] - '0');
				else if (Enum.TryParse(part, true, out code))
					key.m_keyCode = (int)code;
			}
			MorphSupport.SetKeyCallback(owner.Handle, id, ref key, callback);
		}

		// ---- recording, replay and learning (the personal voice) ----

		/// <summary>
		/// Records the microphone to a WAV file for at most seconds; returns the engine's status
		/// (0 when recording).
		/// </summary>
		public int StartRecord(string file, Guid device, ref MorphData settings, int seconds, bool flag, float sampleRate, int bitsPerSample, int channels)
		{
			return MorphSupport.StartRecordFromMic(file, device, ref settings, seconds, flag, sampleRate, bitsPerSample, channels);
		}

		public void StopRecord()
		{
			MorphSupport.StopRecordFromMic();
		}

		/// <summary>
		/// The input level of the recording in progress, 0 to 1.
		/// </summary>
		public float RecordLevel
		{
			get { return MorphSupport.GetCurrentRecordFromMicVolume(); }
		}

		/// <summary>
		/// Plays a sound file on a playback device; StopPlayback() stops it.
		/// </summary>
		public void PlayFile(Control owner, Guid device, string file, double volume)
		{
			MorphSupport.PlayFileAsync(owner.Handle, device, file, 0, 0, volume);
		}

		/// <summary>
		/// Learns a voice from source samples towards target samples, or from the source alone when
		/// there is no target, and returns it. No call hands out a learning instance, so the
		/// engine's own one is used (IntPtr.Zero).
		/// </summary>
		public MorphData Learn(byte[] source, byte[] target)
		{
			MorphData voice = new MorphData();
			voice.m_overallMorph = 1.0F;
			voice.m_morphEnabled = true;
			if (target != null)
				MorphSupport.StartLearning(source, source.Length, ref voice, target, target.Length, IntPtr.Zero);
			else
				MorphSupport.StartLearning2(source, source.Length, ref voice);
			while (MorphSupport.DoIteration(IntPtr.Zero))
			{
			}
			MorphSupport.GetLearningPreset(IntPtr.Zero, ref voice);
			MorphSupport.FreePresetLearning(IntPtr.Zero);
			return voice;
		}

		/// <summary>
		/// Renders a WAV file through a voice to another WAV file.
		/// </summary>
		public void RenderFile(string source, string target, MorphData voice)
		{
			IntPtr renderer = OffsetRender.OffsetRenderInit();
			OffsetRender.OffsetRenderSetVoice(renderer, ref voice);
			OffsetRender.OffsetRenderInitRenderToFile(renderer, source, target, "wav", "", 44100, 1, 16, 0, 0, 0);
			OffsetRender.OffsetRenderSegment(renderer, source, 0, long.MaxValue, false, null);
			OffsetRender.OffsetRenderClose(renderer);
		}

		/// <summary>
		/// A recording's samples as the learning calls take them: made 44.1 kHz mono by the WAV
		/// tools (WaveConverter) and trimmed to the loud part (SampleTrimmer). WaveConverter reads
		/// through WaveReader, which finds the RIFF chunks by string-table ids; while those are
		/// placeholders it refuses every standard WAV, and then the samples of the file's data
		/// chunk are taken as they are (WaveCache.StripWaveHeader). A trim that keeps nothing
		/// leaves them untrimmed.
		/// </summary>
		public static byte[] ReadSamples(string wavFile)
		{
			string raw = System.IO.Path.GetTempFileName();
			if (WaveConverter.verify(wavFile))
				WaveConverter.ConvertWavFile(wavFile, raw);
			else
				System.IO.File.WriteAllBytes(raw, WaveCache.StripWaveHeader(System.IO.File.ReadAllBytes(wavFile)));
			byte[] samples = System.IO.File.ReadAllBytes(raw);
			if (SampleTrimmer.trimFile(raw, 0) > 0)
				samples = System.IO.File.ReadAllBytes(raw);
			System.IO.File.Delete(raw);
			return samples;
		}
	}
}
