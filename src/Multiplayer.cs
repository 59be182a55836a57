// The namespace src/RaceUI.cs imports; the multiplayer types it uses live in the global namespace.
namespace Multiplayer {
}
