using System.Text;
using UnityEngine;

public static class ArrayExtensions
{
    #region Methods

    public static string ToElementsString<TArray>(this TArray[] array)
    {
        // Capacity only sizes the first buffer; StringBuilder grows as needed.
        StringBuilder builder = new StringBuilder(array.Length * 3 + 1); //hack for initial capacity (3 tabs for arrayLength will add to buffer quantity = is enough in most cases)
        builder.Append(array.ToString() + ":");

        for(int i = 0; i < array.Length; i++)
        {
            builder.Append("\n{");
            builder.Append(array[i].ToString());
            builder.Append("\n}");
        }

        return builder.ToString();
    }

    public static string ToElementsString<TArray>(this TArray[] array, int elementsQuantityExtremum)
    {
        StringBuilder builder = new StringBuilder(array.Length * 3 + 2); //hack for initial capacity (3 tabs for arrayLength will add to buffer quantity = is enough in most cases)
        builder.Append(array.ToString() + ":");

        // Prints at most elementsQuantityExtremum elements and appends "..." when more remain,
        // e.g. 5 elements, limit 3 gives three plus "...".
        for(int i = 0; i < array.Length && i < elementsQuantityExtremum; i++)
        {
            builder.Append("\n{");
            builder.Append(array[i].ToString());
            builder.Append("\n}");
        }

        if(array.Length > elementsQuantityExtremum)
        {
            builder.Append("...");
        }

        return builder.ToString();
    }

    #endregion Methods
}
