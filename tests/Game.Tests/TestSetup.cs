using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup {
    /// <summary>
    /// Keeps the PlayerPrefs file the tests save apart from the one the game itself reads, in a fresh folder per run.
    /// </summary>
    [ModuleInitializer]
    internal static void UseOwnPersistentPath() {
        string path = Directory.CreateTempSubdirectory("game-tests-").FullName;
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", path);
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(path, true);
    }

    /// <summary>
    /// A new world stands for a new launch: the statics of these classes go back to their values at
    /// process start (defaults, then their initializers), as Unity's domain reload would leave them.
    /// </summary>
    internal static void NewLaunch(params Type[] types) {
        foreach (Type type in types) {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (!field.IsLiteral) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
        }
    }
}
