using System.Collections.Generic;

public static class CollectionExtensions
{
    /// <summary>
    /// A uniformly chosen element, drawn from the engine's seedable Random.
    /// </summary>
    public static T SelectRandomValue<T>(this IList<T> source)
    {
        return source[UnityEngine.Random.Range(0, source.Count)];
    }
}
