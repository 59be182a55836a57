/*
 * Fills one ranking row with an ordinal position, name, car, trophy and underlay, and shows a
 * player avatar when a profile is given. Set stores the profile, and OnEnable then restarts a
 * coroutine that waits frame by frame until the profile's image exists before applying it, showing
 * the spinner meanwhile. Without a profile, the default picture is applied instead.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using TMPro;
using System.Collections;

public class RankingWindowItem : MonoBehaviour {
    public TextMeshPro positionDisplay;
    public TextMeshPro nameDisplay;
    public TextMeshPro carDisplay;
    public SpriteRenderer trophyDisplay;
    public SpriteRenderer underlay;

    [SerializeField] private MeshRenderer multiplayerAvatar;
    private IUserProfile mpProfile = null;
    [SerializeField] private GameObject loadingSpinner = null;
    [SerializeField] private Texture2D defaultPicTex = null;
    private float avatarScaleX;

    /// <summary>
    /// Forwards the opponent's profile, or null when there is no opponent, to the profile overload.
    /// </summary>
    public void Set(int position, string racerName, string carName, Sprite trophySprite, Sprite underlaySprite, Opponent mpOpponent = null)
    {
        Set(position, racerName, carName, trophySprite, underlaySprite, mpOpponent != null ? mpOpponent.mpProfile : null);
    }

    public void Set(int position, string racerName, string carName, Sprite trophySprite, Sprite underlaySprite, IUserProfile mpProfile = null)
    {
        positionDisplay.text = FormatHelper.IntToOrdinal(position);
        // A profile's user name takes precedence over racerName.
        nameDisplay.text = mpProfile != null ? mpProfile.userName : racerName;
        carDisplay.text = carName;
        trophyDisplay.sprite = trophySprite;
        underlay.sprite = underlaySprite;
        // Only stored here. The avatar picks it up the next time the object is enabled, so calling
        // Set on an already enabled row does not refresh the picture.
        this.mpProfile = mpProfile;
    }

    private void OnEnable()
    {
        if (multiplayerAvatar)
        {
            // Nothing runs when no avatar renderer is assigned, and the spinner is never touched
            // in that case.
            this.RestartCoroutine(WaitForUserPicture);
        }
    }

    private IEnumerator WaitForUserPicture()
    {
        if (mpProfile != null)
        {
            if (!mpProfile.image && loadingSpinner)
            {
                loadingSpinner.SetActive(true);
            }

            // Polls once per frame with no timeout. The loop ends only when an image appears or
            // the coroutine is stopped, for example by disabling the object.
            while (!mpProfile.image)
            {
                yield return null;
            }

            SetPlayerPicture(mpProfile.image);

            if (loadingSpinner)
            {
                loadingSpinner.SetActive(false);
            }
        }
        else
        {
            SetPlayerPicture(null);

            if (loadingSpinner)
            {
                loadingSpinner.SetActive(false);
            }
        }
    }

    private void SetPlayerPicture(Texture2D tex)
    {
        if (tex)
        {
            // Widens the avatar by width/height, e.g. a 200x100 picture doubles the x scale; the
            // first call's x scale is kept as the base, so repeated calls do not stretch it further.
            float ratio = (float)tex.width / (float)tex.height;
            if (avatarScaleX == 0f) avatarScaleX = multiplayerAvatar.transform.localScale.x;
            multiplayerAvatar.transform.localScale = new Vector3(avatarScaleX * ratio, multiplayerAvatar.transform.localScale.y, multiplayerAvatar.transform.localScale.z);
            multiplayerAvatar.material.shader = Shader.Find("Unlit/Texture");
            multiplayerAvatar.material.mainTexture = tex;
        }
        else if (defaultPicTex)
        {
            // The recursive call takes the texture branch with the default picture. If
            // defaultPicTex is unset, the avatar keeps whatever it showed before.
            SetPlayerPicture(defaultPicTex);
        }
    }
}
