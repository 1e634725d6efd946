/*
 * Holds one int that Unity serializes through the private field and GetValue reads back. Every
 * operator and the implicit conversion from int build a new SafeInt, so neither operand is
 * changed.
 */
using UnityEngine;

/// <summary>
/// A saved int; a class so callers can test it for null.
/// </summary>
[System.Serializable]
public class SafeInt
{
    [SerializeField]
    private int value;

    public SafeInt(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return value;
    }

    public override string ToString()
    {
        return value.ToString();
    }

    public static implicit operator SafeInt(int value)
    {
        return new SafeInt(value);
    }

    public static SafeInt operator +(SafeInt a, SafeInt b)
    {
        return new SafeInt(a.value + b.value);
    }

    public static SafeInt operator -(SafeInt a, SafeInt b)
    {
        return new SafeInt(a.value - b.value);
    }

    /// <summary>
    /// x++ points x at the new object; another reference to the old one keeps the old value, and a
    /// null operand throws.
    /// </summary>
    public static SafeInt operator ++(SafeInt a)
    {
        return new SafeInt(a.value + 1);
    }

    public static SafeInt operator --(SafeInt a)
    {
        return new SafeInt(a.value - 1);
    }
}
