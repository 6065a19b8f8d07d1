/*
 * Shared static helpers: a seconds-to-clock formatter, removal of all children, 2D and 3D vector
 * conversion, and a random pick from a list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TimeExtension
{
    /// <summary>
    /// 3725 seconds gives "01:02:05".
    /// </summary>
    public static string SecondsToTimer(long seconds)
    {
        // Hours do not wrap at 24, so 90000 seconds gives "25:00:00".
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }
}

public static class TransformExtension
{
    /// <summary>
    /// Destroys every child; they are gone at the end of the frame.
    /// </summary>
    public static void RemoveChildren(this Transform transform)
    {
        // Destroy is deferred, so the loop over the transform is not disturbed.
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}

public static class VectorExtension
{
    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static Vector3 ToVector3(this Vector2 vector)
    {
        return new Vector3(vector.x, vector.y, 0);
    }
}

public static class ListExtension
{
    public static T Random<T>(this List<T> list)
    {
        // The int Range excludes its maximum, so indices run 0 to Count-1; an empty list throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
