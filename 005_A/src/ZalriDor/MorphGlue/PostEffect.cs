namespace ZalriDor.MorphGlue
{
	/// <summary>
	/// The post-morph effects, named as the stored effect keys name them.
	/// </summary>
	public enum EffectType
	{
		Echo,
		Reverb,
		Chorus,
		Noise,
		Monotone,
		Hypertone,
		Vibrato,
		Gravel,
		Breathy,
		Harmony,
		Background,
		Resample,
		Phaser,
		Nasal,
		Munge,
		Gapper,
		LowPass,
		Zany,
		Tremolo
	}

	/// <summary>
	/// One post-morph effect and its levels, as stored in the preferences and handed to the
	/// engine.
	/// </summary>
	public class PostEffect
	{
		private EffectType effectsType;

		public PostEffect(EffectType effectsType)
		{
			this.effectsType = effectsType;
		}

		public EffectType EffectsType
		{
			get { return effectsType; }
		}

		public float DecayTime { get; set; }
		public float DelayTime { get; set; }
		public float DistortionLevel { get; set; }
		public float DryLevel { get; set; }
		public float Mix { get; set; }
		public float ReverbFactor { get; set; }
		public float WetLevel { get; set; }
		public bool On { get; set; }
		public bool PlayBackground { get; set; }
	}
}
