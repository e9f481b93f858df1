/*
 * Names six views, from MAIN at 0 to TWEAK at 5.
 */
namespace ZalriDor.VoiceMorph
{
    public enum ViewModeType
    {
        MAIN,
        EQ,
        SOUNDFX,
        POSTFX,
        RECORD,
        TWEAK
    }
}
