// Stand-in for the UnityEngine.SocialPlatforms namespace, which src only names in a using directive.
namespace UnityEngine.SocialPlatforms
{
    // C# has no empty namespaces: this placeholder makes `using UnityEngine.SocialPlatforms;` resolve.
    internal static class SocialPlatformsPlaceholder { }
}
