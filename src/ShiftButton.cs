/*
 * Shows shift quality on the gear button: SetShift maps the shift type to a state index that picks
 * the glow sprite and the pressed or released underlay sprite. Touch handling keeps the underlay
 * in step with isPressed and forwards touches to MultiTouchButton only while pressable.
 */
using UnityEngine;

public class ShiftButton : MultiTouchButton
{
    public bool isPressed;

    public SpriteRenderer underlay;
    public Sprite[] pressedSprites;
    public Sprite[] releasedSprites;

    public SpriteRenderer glowUnderlay;
    public Sprite[] glowSprites;

    private int currentState;

    public bool pressable = true;

    /// <summary>
    /// Early and Good share state 1; any other shift type leaves the state unchanged. Each sprite
    /// array needs at least four entries.
    /// </summary>
    public void SetShift(Car.ShiftType shiftType) {
        switch (shiftType) {
            case Car.ShiftType.VeryEarly:
                SetState(0);
                break;
            case Car.ShiftType.Early:
            case Car.ShiftType.Good:
                SetState(1);
                break;
            case Car.ShiftType.Perfect:
                SetState(2);
                break;
            case Car.ShiftType.Late:
                SetState(3);
                break;
        }
    }

    private void SetState(int state) {
        currentState = state;
        glowUnderlay.sprite = glowSprites[currentState];
        if (isPressed) {
            underlay.sprite = pressedSprites[currentState];
        } else {
            underlay.sprite = releasedSprites[currentState];
        }
    }

    public override void OnTouchDown(Vector2 position)
    {
        if (pressable)
        {
            base.OnTouchDown(position);
            underlay.sprite = pressedSprites[currentState];
            isPressed = true;
        }
    }

    public override void OnTouchUp(Vector2 position)
    {
        if (pressable)
        {
            base.OnTouchUp(position);
            underlay.sprite = releasedSprites[currentState];
        }
        // Cleared even when unpressable, so isPressed does not stay set after a button is locked
        // mid-press.
        isPressed = false;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
