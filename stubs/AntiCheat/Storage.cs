// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.Storage namespace: imported by the game but
// unused; one internal type makes the namespace exist for `using`.
namespace CodeStage.AntiCheat.Storage
{
    internal static class StoragePlaceholder
    {
    }
}
