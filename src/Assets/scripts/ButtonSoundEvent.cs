/*
 * Plays sound effects through SoundManager when a tk2dButton reports a press or a release. In
 * Start it subscribes to the assigned button, or to the one on this object, and removes itself if
 * neither exists. It unsubscribes in OnDestroy. A null or empty sound name plays nothing.
 */
using UnityEngine;

public class ButtonSoundEvent : MonoBehaviour {
    [SerializeField]
    tk2dButton parent = null;

    public string buttonDownSoundName;
    public string buttonUpSoundName;

    void Start() {
        if (parent == null) {
            parent = GetComponent<tk2dButton>();
            if (parent == null) {
                Destroy(this);
                return;
            }
        }
        parent.ButtonDownEvent += ButtonDownSound;
        parent.ButtonUpEvent += ButtonUpSound;
    }

    void OnDestroy() {
        if (parent != null) {
            // Removes the handlers so the button no longer holds delegates to this destroyed
            // component.
            parent.ButtonDownEvent -= ButtonDownSound;
            parent.ButtonUpEvent -= ButtonUpSound;
        }
    }

    public void ButtonDownSound(tk2dButton source) {
        if (buttonDownSoundName != null && buttonDownSoundName.Length > 0) {
            Singleton<SoundManager>.Instance.PlaySE(this.buttonDownSoundName);
        }
    }

    public void ButtonUpSound(tk2dButton source) {
        if (buttonUpSoundName != null && buttonUpSoundName.Length > 0) {
            Singleton<SoundManager>.Instance.PlaySE(this.buttonUpSoundName);
        }
    }
}
