using System.ComponentModel;
using ZalriDor.VoiceMorph;

namespace A
{
    public delegate void ResetRequestedHandler(object sender);

    public delegate void BB(object sender, object item);

    public delegate void PresetSelectedHandler(object sender, PresetItem item);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void CZ(object sender, UZ e);

    public delegate void PresetsChangedHandler(object sender);

    public interface IOptionsPage
    {
        bool Check();
    }

    public delegate void ScrollActionHandler(object sender, ScrollAction action);

    public delegate void MessageSentHandler(object sender, string skinName);

    public delegate void EffectsToggledHandler(object sender, bool prefs);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void IZ(object sender, DZ e);

    public enum ScrollAction
    {
        None = 0,
        Start = 1,
        Stop = 2,
        Pause = 3,
        Resume = 4,
        Next = 5,
        Previous = 6,
        Cancel = 7,
    }

    public delegate void ItemSelectedHandler(object sender, PresetListNode item);

    public enum MB
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    public delegate void PitchTimbreChangedHandler(object sender, float shift, float strength);

    public delegate void OT(object sender, int pos);

    public delegate void MorphToggledHandler(object sender, bool on);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void QZ(object sender, AsyncCompletedEventArgs e);

    public delegate void UpdateRequestedHandler(object sender);

    internal enum RT
    {
        None = 0,
        Initializing = 1,
        Ready = 2,
        Running = 3,
        Paused = 4,
        Stopped = 5,
        Failed = 8,
        Closing = 10,
        Closed = 12,
    }

    public delegate void TrainingProgressHandler(object sender, PresetItem item, int task, int taskTotal, int progress, string message);

    public enum SZ
    {
        Off = 0,
        On = 1,
    }

    public delegate void TB(object sender, object item);

    public delegate void CloseRequestedHandler(object sender);

    public delegate void ListenToggledHandler(object sender, bool cancelled); // preview complete/cancelled

    public delegate void LevelChangedHandler(object sender, float pitch); // pitch visualizer change
}
