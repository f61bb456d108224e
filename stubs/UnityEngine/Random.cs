// Stand-in for the Unity engine (not the real engine): random numbers from one generator, seeded
// differently on each start, as Unity's is, until InitState seeds it.
namespace UnityEngine;

public static class Random
{
    public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : Engine.random.Next(minInclusive, maxExclusive);

    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Engine.random.NextDouble() * (maxInclusive - minInclusive);

    public static void InitState(int seed) => Engine.random = new System.Random(seed);
}
