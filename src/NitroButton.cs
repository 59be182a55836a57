using UnityEngine;

/// <summary>
/// Nitro trigger: state 0 is ready and 1 is burning; disabled once the tank is empty or absent.
/// Fires only while pressable.
/// </summary>
public class NitroButton : MultiTouchButton {
    public bool pressable = true;
    public SpriteRenderer display;
    public Sprite[] stateSprites;
    public Sprite disabledSprite;

    private int state;

    public void SetState(int state) {
        this.state = state;
        display.sprite = stateSprites[state];
    }

    public void SetDisabled() {
        pressable = false;
        display.sprite = disabledSprite;
    }

    public override void OnTouchDown(Vector2 position) {
        if (pressable) transform.localScale = Vector3.one * 0.9f;
    }

    public override void OnTouchUp(Vector2 position) {
        transform.localScale = Vector3.one;
        if (pressable) base.OnTouchUp(position);
    }
}
