/*
 * Static helpers used across the game: ordered list comparison, bit tests, single-part edits of
 * vectors and colors, descendant component search and a hiragana check.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 共通の拡張メソッド.
/// </summary>
public static class MyExtention
{
    /// <summary> 要素数と並びが同じなら true. </summary>
    public static bool ListEqual<T>(List<T> a, List<T> b)
    {
        // Two null lists count as unequal, not equal.
        if (a == null || b == null || a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i++)
        {
            // Items are compared with the type's default equality, so reference types without an
            // Equals override match only when they are the same instance.
            if (!EqualityComparer<T>.Default.Equals(a[i], b[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary> flag のビットが全て立っていれば true. </summary>
    public static bool HasFlag(this int self, int flag)
    {
        // With self 6 (binary 110), flag 2 gives true and flag 3 gives false, since bit 1 is
        // missing; flag 0 gives true for any self.
        return (self & flag) == flag;
    }

    /// <summary> y だけ変えた値を返す (元の値は変わらない). </summary>
    public static Vector3 SetY(this Vector3 self, float y)
    {
        self.y = y;
        return self;
    }

    /// <summary> 子孫 (自分は含まない) が持つ T を全て集める. </summary>
    public static List<T> GetAllChildren<T>(this Transform self, bool includeinactive) where T : Component
    {
        var list = new List<T>();
        foreach (var component in self.GetComponentsInChildren<T>(includeinactive))
        {
            // GetComponentsInChildren also returns components on self, so those are dropped by
            // comparing transforms; includeinactive decides whether disabled descendants are
            // searched.
            if (component.transform != self)
            {
                list.Add(component);
            }
        }
        return list;
    }

    /// <summary> α だけ変える. </summary>
    public static void SetColor(this SpriteRenderer self, float alpha)
    {
        // Color is a struct returned by a property, so it must be copied, edited and assigned
        // back; setting self.color.a directly would not compile.
        var color = self.color;
        color.a = alpha;
        self.color = color;
    }

    public static void SetColor(this UIWidget self, Color color)
    {
        self.color = color;
    }

    /// <summary> α だけ変える. </summary>
    public static void SetColor(this UIWidget self, float alpha)
    {
        var color = self.color;
        color.a = alpha;
        self.color = color;
    }

    public static void SetActive(this Component self, bool isactive)
    {
        self.gameObject.SetActive(isactive);
    }

    /// <summary> ひらがな (と長音符) だけなら true. </summary>
    public static bool IsHiragana(this string self)
    {
        // The class covers the hiragana block plus the long-vowel mark, and + between the anchors
        // rejects the empty string.
        return Regex.IsMatch(self, @"^[\p{IsHiragana}ー]+$");
    }
}
