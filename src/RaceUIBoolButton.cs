/*
 * Touch down, while pressable, shrinks the button to 90% of its starting scale and sets isPressed.
 * Touch up restores the scale only when pressable but always clears isPressed, which RaceUI polls
 * each frame as the throttle.
 */
using UnityEngine;

public class RaceUIBoolButton : MultiTouchable
{
    private Vector3 initialSize;
    public bool isPressed;
    public bool pressable = true;
    private void Awake() {
        initialSize = transform.localScale;
    }

    public override void OnTouchDown(Vector2 position)
    {
        if (pressable) {
            transform.localScale = initialSize * 0.9f;
            isPressed = true;
        }
    }

    public override void OnTouchUp(Vector2 position)
    {
        if (pressable) {
            transform.localScale = initialSize;
        }
        isPressed = false;
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }
}
