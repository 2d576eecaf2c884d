/*
 * Extends Random with an in-place array shuffle and a float drawn from a range.
 */
using System;

internal static class WRandomExtensions
{
    public static void Shuffle<T>(this Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            // Draws k from 0 to the old n minus one, then swaps it into the decremented last slot.
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }

    public static float GetRandomNumber(this Random rng, float minimum, float maximum)
    {
        return (float)rng.NextDouble() * (maximum - minimum) + minimum;
    }
}
