// Stand-in for P31RestKit, GameSparks and the Facebook SDK: the game imports these namespaces but
// uses nothing from them; one internal type in each makes the namespace exist for `using`.
namespace P31RestKit
{
    internal static class Placeholder
    {
    }
}

namespace GameSparks.Core
{
    internal static class Placeholder
    {
    }
}

namespace GameSparks.Api.ChainResponses
{
    internal static class Placeholder
    {
    }
}

namespace Facebook.Unity
{
    internal static class Placeholder
    {
    }
}
