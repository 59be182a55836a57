/*
 * On release, sends the named method to the target, or to this object when no target is set; a
 * missing receiver raises no error.
 */
using UnityEngine;

public class MultiTouchButton : MultiTouchable {
    public GameObject target;
    public string methodToCall;

    public override void OnTouchUp(Vector2 position) {
        if (string.IsNullOrEmpty(methodToCall)) return;
        (target ? target : gameObject).SendMessage(methodToCall, SendMessageOptions.DontRequireReceiver);
    }
}
