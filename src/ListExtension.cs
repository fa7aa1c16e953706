using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Contains IList extensions allowing for an easier work flow with the list interface.
/// </summary>
public static class ListExtension
{
    /// <summary>
    /// This methods returns a random element of the given IList, by using System.Random.
    /// </summary>
    /// <returns>The random element.</returns>
    /// <param name="myList">The List.</param>
    /// <typeparam name="T">The type of element in the IList</typeparam>
    public static T getRandom<T>(this List<T> myList)
    {
        var rand = new System.Random();
        return myList[rand.Next(0, myList.Count)];
    }

    /// <summary>
    /// exclude must hold only distinct indices inside the list, so that Count minus exclude.Count
    /// equals the number of remaining candidates.
    /// </summary>
    public static T getRandom<T>(this List<T> myList, HashSet<int> exclude)
    {
        var ints = Enumerable.Range(0, myList.Count).Where(i => !exclude.Contains(i));
        var rand = new System.Random();
        // Picks a position among the remaining indices, not an index into the full list. ElementAt
        // maps it back to a real index.
        var index = rand.Next(0, myList.Count - exclude.Count);
        return myList[ints.ElementAt(index)];
    }
}
