/*
 * Keeps a master mute flag in PlayerPrefs and applies it to an audio listener; Awake writes the
 * stored value back through the setter so the listener matches it at startup.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
  public const string muteSettingKey = "settings.volume.master.muted";

  [Tooltip("The audio listener to mute."), SerializeField]
#pragma warning disable CS0649
  AudioListener audioListener;
#pragma warning restore CS0649

  public bool isSoundMuted {
    get {
      // With no stored value, the default of 1 reads as muted.
      return PlayerPrefs.GetInt(muteSettingKey, 1) == 1;
    }
    set {
      audioListener.enabled = !value;
      PlayerPrefs.SetInt(muteSettingKey, value ? 1 : 0);
    }
  }

  bool _isSoundMuted;

  void Awake() {
    isSoundMuted = isSoundMuted;
  }
}
