// Stand-in for the Ez Pooly asset's namespaces (Ez, Ez.Pooly): the game only imports them, so each holds one empty
// type that lets its `using` compile.
namespace Ez { public static class EzNamespace { } }
namespace Ez.Pooly { public static class PoolyNamespace { } }
