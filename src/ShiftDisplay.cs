using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pops the early, perfect or late label over the clock for a moment after each shift.
/// </summary>
public class ShiftDisplay : MonoBehaviour {
    public GameObject early;
    public GameObject perfect;
    public GameObject late;
    public float showTime = 0.8f;

    public void PlayEarly() { Play(early); }
    public void PlayPerfect() { Play(perfect); }
    public void PlayLate() { Play(late); }

    private void Play(GameObject label) {
        early.SetActive(label == early);
        perfect.SetActive(label == perfect);
        late.SetActive(label == late);
        label.transform.localScale = Vector3.one * 0.5f;
        label.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        this.Reinvoke(Hide, showTime);
    }

    private void Hide() {
        early.SetActive(false);
        perfect.SetActive(false);
        late.SetActive(false);
    }
}
