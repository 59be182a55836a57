using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A game services player: name, id, and the avatar, which PreloadAvatar downloads from AvatarURL.
/// </summary>
public class GameServicesUserProfile : IUserProfile {
    public string userName { get; private set; }
    public string id { get; private set; }
    public string AvatarURL { get; private set; }
    public bool isFriend { get { return false; } }
    public UserState state { get { return UserState.Offline; } }
    public Texture2D image { get; private set; }

    private bool loadingAvatar;

    public GameServicesUserProfile(string userName, string id, string avatarURL) {
        this.userName = userName;
        this.id = id;
        AvatarURL = avatarURL;
    }

    public GameServicesUserProfile(IUserProfile user) : this(user.userName, user.id, string.Empty) {
        image = user.image;
    }

    /// <summary>
    /// Starts the download once; a profile with an avatar already, or without a URL, keeps its image.
    /// </summary>
    public void PreloadAvatar() {
        if (image || loadingAvatar || string.IsNullOrEmpty(AvatarURL)) {
            return;
        }
        loadingAvatar = true;
        PersistentAnchor.Instance.StartCoroutine(LoadAvatar());
    }

    private IEnumerator LoadAvatar() {
        WWW www = new WWW(AvatarURL);
        yield return www;
        if (www.error == null) {
            image = www.texture;
        }
        loadingAvatar = false;
    }
}
