/*
 * Static helpers used across the game: loading prefabs from Resources, turning hex strings and
 * 0-255 values into Unity colors, shuffling lists and picking random items, scene and board
 * shortcuts, and a guard for while loops. The loop guard keeps one static counter that every
 * caller shares. StartWhileLoopCounter must run before each guarded loop, and WhileLoopTick is
 * called once per pass as part of the loop's condition.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Helpers
{
    const int MAX_WHILE_LOOP_TICKS = 10000;

    static int whileLoopCounter;

    public static T CreateInstance<T>(string prefabName, Transform parent = null, bool worldPositionStays = false) where T : Component
    {
        // Resources.Load finds the prefab by its path under a Resources folder. If the prefab is
        // missing it returns null, and Instantiate then throws.
        return Object.Instantiate(Resources.Load<T>(prefabName), parent, worldPositionStays);
    }

    public static GameObject Create(string prefabName, Transform parent = null)
    {
        return Object.Instantiate(Resources.Load<GameObject>(prefabName), parent, false);
    }

    // "RRGGBB" or "RRGGBBAA"
    public static Color HexToColor(string hex)
    {
        // For "67A52CFF" the length is 8, so alpha is read from the last pair, and FF gives
        // 255/255 = 1. A six-character string always gets alpha 1.
        float a = hex.Length >= 8 ? HexByte(hex, 6) : 1f;
        return new Color(HexByte(hex, 0), HexByte(hex, 2), HexByte(hex, 4), a);
    }

    static float HexByte(string hex, int start)
    {
        // Reads two hex digits as a value from 0 to 255 and scales it to Unity's 0..1 channel
        // range. For example, "A5" gives 165/255, about 0.647.
        return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
    }

    public static Color Color255(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static void Shuffle<T>(this List<T> list)
    {
        // Fisher–Yates shuffle: each position, from the end down, swaps with a random index at or
        // below it. The int Random.Range excludes its max, which is why the call uses i + 1.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static T RandomElement<T>(this List<T> list)
    {
        // On an empty list, Random.Range(0, 0) returns 0 and the indexer throws.
        return list[Random.Range(0, list.Count)];
    }

    public static bool IsGameScene()
    {
        return SceneManager.GetActiveScene().name == "game";
    }

    // There is no beta build here: scores go to the leaderboard.
    public static bool IsBeta()
    {
        return false;
    }

    public static void ShakeBoard(float duration, float strength, int vibrato)
    {
        Singleton<Board>.Instance.transform.DOShakePosition(duration, strength, vibrato);
    }

    public static void StartWhileLoopCounter()
    {
        whileLoopCounter = 0;
    }

    // Passes the loop condition through, but ends a loop that runs too long.
    public static bool WhileLoopTick(bool condition)
    {
        // The counter resets only in StartWhileLoopCounter, so if that call is skipped, ticks left
        // over from earlier loops still count toward the limit.
        whileLoopCounter++;
        if (whileLoopCounter > MAX_WHILE_LOOP_TICKS)
        {
            Debug.LogError("While loop ended after too many ticks");
            return false;
        }
        return condition;
    }

    public static int RandomIntFromRangeInclusive(int min, int max)
    {
        // Adds 1 because the int Random.Range excludes max. For example, (2, 4) yields 2, 3 or 4.
        return Random.Range(min, max + 1);
    }

    public static void ClearAndDestroyList<T>(List<T> list) where T : Component
    {
        foreach (T item in list)
        {
            // Skips entries that are already destroyed, because Unity's overloaded null check
            // reports them as null.
            if (item != null)
            {
                Object.Destroy(item.gameObject);
            }
        }
        // Destroy only takes effect at the end of the frame, but the list is emptied at once so it
        // holds no references to dying objects.
        list.Clear();
    }
}
