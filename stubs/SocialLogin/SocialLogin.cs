// Stand-in for the social network's login SDK: nobody logs in unless a test's own call lets a user log in.
using System;

namespace SocialLogin {
    public static class SocialLoginService {
        private static string allowedUser;

        static SocialLoginService() {
            UnityEngine.EngineHost.ResetHook += LogOut;
        }

        public static bool IsLoggedIn { get; private set; }
        public static string UserName { get; private set; }

        public static void AllowLogin(string userName) {
            allowedUser = userName;
        }

        public static void LogIn(Action<bool> result) {
            IsLoggedIn = allowedUser != null;
            UserName = allowedUser;
            result(IsLoggedIn);
        }

        public static void LogOut() {
            IsLoggedIn = false;
            UserName = null;
            allowedUser = null;
        }
    }
}
