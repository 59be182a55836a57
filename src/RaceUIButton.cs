/*
 * Works like RaceUIBoolButton, but forwards touch down and up to MultiTouchButton only while
 * pressable. An unpressable button neither scales nor passes the touch on, and isPressed is still
 * cleared on every release.
 */
using UnityEngine;

public class RaceUIButton : MultiTouchButton
{
    private Vector3 initialSize;
    public bool isPressed;
    public bool pressable = true;

    private void Awake()
    {
        initialSize = transform.localScale;
    }

    public override void OnTouchDown(Vector2 position)
    {
        if (pressable)
        {
            base.OnTouchDown(position);
            transform.localScale = initialSize*0.9f;
            isPressed = true;
        }
    }

    public override void OnTouchUp(Vector2 position)
    {
        if (pressable)
        {
            base.OnTouchUp(position);
            transform.localScale = initialSize;
        }
        isPressed = false;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
