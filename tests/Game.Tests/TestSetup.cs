using System;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup {
    /// <summary>
    /// Keeps the PlayerPrefs file the tests save apart from the one the game itself reads.
    /// </summary>
    [ModuleInitializer]
    internal static void UseOwnPersistentPath() {
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Path.Combine(Path.GetTempPath(), "game-tests-persistent"));
    }
}
