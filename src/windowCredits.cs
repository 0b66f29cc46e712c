/*
 * Credits screen: clicks are locked to this window while it is shown, released when it hides, and
 * Ok simply closes it.
 */
using UnityEngine;

[System.Serializable]
public class windowCredits : ui_window {
    [System.NonSerialized]
    public static windowCredits instance;

    public override void Awake() {
        // загрузка всякого
        base.Awake();

        instance = this;
    }

    public override void Show() {
        clickManager.instance.Lock(transform);
        base.Show();

    }

    public override void Hide() {
        clickManager.instance.Unlock();
        base.Hide();
    }

    public virtual void Ok() {
        Hide();
    }

}
