using System.ComponentModel;
using ZalriDor.VoiceMorph;

namespace A
{
    public delegate void AB(object sender);

    public delegate void BB(object sender, object item);

    public delegate void CB(object sender, PresetItem item);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void CZ(object sender, UZ e);

    public delegate void DB(object sender);

    public interface IOptionsPage
    {
        bool Check();
    }

    public delegate void FT(object sender, KT action);

    public delegate void GB(object sender, string skinName);

    public delegate void IB(object sender, bool prefs);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void IZ(object sender, DZ e);

    public enum KT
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

    public delegate void LB(object sender, ET item);

    public enum MB
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    public delegate void NB(object sender, float shift, float strength);

    public delegate void OT(object sender, int pos);

    public delegate void PB(object sender, bool on);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void QZ(object sender, AsyncCompletedEventArgs e);

    public delegate void RB(object sender);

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

    public delegate void SB(object sender, PresetItem item, int task, int taskTotal, int progress, string message);

    public enum SZ
    {
        Off = 0,
        On = 1,
    }

    public delegate void TB(object sender, object item);

    public delegate void UB(object sender);

    public delegate void VB(object sender, bool cancelled); // preview complete/cancelled

    public delegate void ZB(object sender, float pitch); // pitch visualizer change
}
