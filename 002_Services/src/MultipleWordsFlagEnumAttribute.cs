using System;

/// <summary>
/// Gives an enum member its bit in a two-word flag set: the second argument is the Word1 bit
/// (values 1 to 63), the first the Word2 bit (values from 64 on).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class MultipleWordsFlagEnumAttribute : Attribute
{
    public MultipleWordsFlagEnumAttribute(long word2, long word1)
    {
        Word1 = word1;
        Word2 = word2;
    }

    public long Word1 { get; }

    public long Word2 { get; }
}
