/*
 * Shared, writable static settings. PitchStep divides the 0.2 to 1.8 range into 80 steps of about
 * 0.02; it is computed once at type initialization and does not follow later changes.
 */
namespace A {
	public class PitchSettings
	{
        static public int BlockSize = 2048;
        static public int BlockCount = 4;
        static public float MinimumPitch = 0.2f;
        static public float MaximumPitch = 1.8f;
        static public double PitchStep = (MaximumPitch - MinimumPitch) / 80d;
        static public int PrimaryId = 322;
        static public int SecondaryId = 4865;
        static public string DefaultName = StringTable.Get(3159);
    }
}
