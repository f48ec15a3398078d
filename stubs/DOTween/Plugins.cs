// Stand-in for the DOTween namespaces DG.Tweening.Plugins and DG.Tweening.Plugins.Options: the game only imports them,
// so each holds one empty type that lets its `using` compile.
namespace DG.Tweening.Plugins { public static class PluginsNamespace { } }
namespace DG.Tweening.Plugins.Options { public static class OptionsNamespace { } }
