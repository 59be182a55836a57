using DG.Tweening;
using UnityEngine;

/// <summary>
/// The banner that drops in when the player crosses the line: won or lost, and the time.
/// </summary>
public class FinishDisplay : MonoBehaviour {
    public GameObject winLabel;
    public GameObject loseLabel;
    public TextMesh timeDisplay;

    public void Show(bool playerWon, int timeMillis) {
        gameObject.SetActive(true);
        winLabel.SetActive(playerWon);
        loseLabel.SetActive(!playerWon);
        timeDisplay.text = FormatHelper.FormatTimeMillis(timeMillis, true);
        transform.localScale = Vector3.one * 2;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
    }
}
