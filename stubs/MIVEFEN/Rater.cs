// Stand-in for the MIVEFEN.Rater.Standard plug-in: remembers the player's answer in PlayerPrefs; a high rating opens the store page.
using UnityEngine;

namespace MIVEFEN.Rater.Standard {
    public enum RaterAnswer { None, No, Low, High }

    public abstract class StandardRaterBase<T> where T : StandardRaterBase<T>, new() {
        const string PrefsKey = "RaterAnswer";
        static T instance;

        public static T Instance => instance ?? (instance = new T());

        public virtual string StoreUrl => "market://details?id=" + Application.identifier;

        public RaterAnswer Answer => (RaterAnswer)PlayerPrefs.GetInt(PrefsKey, 0);

        public void NoAction() { Save(RaterAnswer.No); }
        public void LowAction() { Save(RaterAnswer.Low); }

        public void HighAction() {
            Save(RaterAnswer.High);
            Application.OpenURL(StoreUrl);
        }

        static void Save(RaterAnswer answer) {
            PlayerPrefs.SetInt(PrefsKey, (int)answer);
            PlayerPrefs.Save();
        }
    }
}
