/*
 * Gives the program one shared place to raise and subscribe to user-interface notifications, so
 * publishers and listeners do not need references to each other. These notifications cover level,
 * pitch and timbre changes, toggles, preset selection, edits and list changes, messages, and
 * reset, update and close requests. Each public Raise method passes its arguments unchanged to the
 * matching event when it has subscribers.
 */
#pragma warning disable 1591
namespace A
{
public class UIEvents
{
 /// <summary>
 /// Created once, when the type is first used. Because the constructor is private, every caller
 /// subscribes to and raises events on this same object.
 /// </summary>
 private static UIEvents instance = new UIEvents();

 private UIEvents()
 {
 }

 public static UIEvents Instance
 {
  get
  {
   return instance;
  }
 }

 public event LevelChangedHandler LevelChanged;

 public event PitchTimbreChangedHandler PitchTimbreChanged;

 public event UpdateRequestedHandler UpdateRequested;

 public event MessageSentHandler MessageSent;

 public event ResetRequestedHandler ResetRequested;

 public event MorphToggledHandler MorphToggled;

 public event TrainingProgressHandler PresetEdited;

 public event ListenToggledHandler ListenToggled;

 public event PresetSelectedHandler PresetSelected;

 public event CloseRequestedHandler CloseRequested;

 public event EffectsToggledHandler EffectsToggled;

 public event PresetsChangedHandler PresetsChanged;

 /// <summary>
 /// The null check makes raising with no subscribers do nothing. Handlers run on the caller's
 /// thread, one after another. If a handler throws, the exception reaches the caller and any
 /// handlers after it are skipped.
 /// </summary>
 public void RaiseLevelChanged(object sender, float level)
 {
  if (this.LevelChanged != null)
  {
   this.LevelChanged(sender, level);
  }
 }

 public void RaisePitchTimbreChanged(object sender, float pitch, float timbre)
 {
  if (this.PitchTimbreChanged != null)
  {
   this.PitchTimbreChanged(sender, pitch, timbre);
  }
 }

 public void RaiseUpdateRequested(object sender)
 {
  if (this.UpdateRequested != null)
  {
   this.UpdateRequested(sender);
  }
 }

 public void RaiseMessageSent(object sender, string message)
 {
  if (this.MessageSent != null)
  {
   this.MessageSent(sender, message);
  }
 }

 public void RaiseResetRequested(object sender)
 {
  if (this.ResetRequested != null)
  {
   this.ResetRequested(sender);
  }
 }

 public void RaiseMorphToggled(object sender, bool enabled)
 {
  if (this.MorphToggled != null)
  {
   this.MorphToggled(sender, enabled);
  }
 }

 /// <summary>
 /// The event uses the TrainingProgressHandler delegate type. All six arguments are passed through
 /// unchanged.
 /// </summary>
 public void RaisePresetEdited(object sender, ZalriDor.VoiceMorph.PresetItem preset, int task, int taskTotal, int progress, string text)
 {
  if (this.PresetEdited != null)
  {
   this.PresetEdited(sender, preset, task, taskTotal, progress, text);
  }
 }

 public void RaiseListenToggled(object sender, bool enabled)
 {
  if (this.ListenToggled != null)
  {
   this.ListenToggled(sender, enabled);
  }
 }

 public void RaisePresetSelected(object sender, ZalriDor.VoiceMorph.PresetItem preset)
 {
  if (this.PresetSelected != null)
  {
   this.PresetSelected(sender, preset);
  }
 }

 public void RaiseCloseRequested(object sender)
 {
  if (this.CloseRequested != null)
  {
   this.CloseRequested(sender);
  }
 }

 public void RaiseEffectsToggled(object sender, bool enabled)
 {
  if (this.EffectsToggled != null)
  {
   this.EffectsToggled(sender, enabled);
  }
 }

 public void RaisePresetsChanged(object sender)
 {
  if (this.PresetsChanged != null)
  {
   this.PresetsChanged(sender);
  }
 }
}

}
#pragma warning restore 1591
