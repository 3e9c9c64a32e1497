// Stand-in for DOTween: the namespaces the game's scripts only import. A namespace needs a type to
// exist in a referenced assembly, so each holds an empty internal one.
namespace DG.Tweening.Core
{
    internal static class Placeholder
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class Placeholder
    {
    }
}
