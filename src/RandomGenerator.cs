/*
 * Keeps two independent integer seeds and draws every value through the global UnityEngine.Random.
 * Each draw first loads one stored seed, takes a Range value, then stores Random.seed back into
 * that field. Calls on one stream therefore do not disturb the other, but each call overwrites the
 * global seed that any other Random user sees. iResult and fResult only hold the most recent draw.
 */
using System;
using UnityEngine;

public class RandomGenerator : MonoBehaviour
{
    public static int iPseudoRandomSeed;
    public static int iRandomSeed; // date randomization
    public static int iResult;
    public static float fResult;

    public static void init()
    {
        var epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Unix time in whole seconds, so the getRandomRange stream differs between runs.
        iRandomSeed = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
    }

    public static void setPseudoRandomSeed(int _seed)
    {
        iPseudoRandomSeed = _seed;
    }

    // Rand for seeded portions of things
    public static int getRandomRange(int _min, int _max)
    {
        UnityEngine.Random.seed = iRandomSeed;
        // Integer Range excludes _max: (1, 4) yields 1, 2 or 3.
        iResult = UnityEngine.Random.Range(_min, _max);
        iRandomSeed     = UnityEngine.Random.seed;
        return iResult;
    }

    public static float getRandomRange(float _min, float _max)
    {
        UnityEngine.Random.seed = iRandomSeed;
        // Float Range includes both ends.
        fResult = UnityEngine.Random.Range(_min, _max);
        iRandomSeed = UnityEngine.Random.seed;
        return fResult;
    }

    // Rand for non-seeded portions of things
    public static int getPseudoRandomRange(int _min, int _max)
    {
        UnityEngine.Random.seed = iPseudoRandomSeed;
        iResult = UnityEngine.Random.Range(_min, _max);
        iPseudoRandomSeed = UnityEngine.Random.seed;
        return iResult;
    }

    public static float getPseudoRandomRange(float _min, float _max)
    {
        UnityEngine.Random.seed = iPseudoRandomSeed;
        fResult = UnityEngine.Random.Range(_min, _max);
        iPseudoRandomSeed = UnityEngine.Random.seed;
        return fResult;
    }
}
