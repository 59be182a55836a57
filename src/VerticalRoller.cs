/*
 * Moves its object's local Y from start towards end at speed units per second. It jumps back to
 * start once it passes end, and again on each enable.
 */
using UnityEngine;

public class VerticalRoller : MonoBehaviour {
    public float start;
    public float end;
    public float speed = 0.5f;

    private float position;

    private void OnEnable() {
        position = start;
        Apply();
    }

    private void Update() {
        position += speed * Time.deltaTime;
        if(position > end) {
            position = start;
        }
        Apply();
    }

    private void Apply() {
        transform.SetLocalPositionY(position);
    }
}
