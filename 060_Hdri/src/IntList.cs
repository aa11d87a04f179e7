/*
 * Growable int list: Add appends into a backing array that doubles when full, and ToArray copies
 * out only the used prefix.
 */
using System;

class IntList
{
    private int[] items;
    private int count;

    public int Count
    {
        get { return count; }
    }

    public int this[int index]
    {
        get { return items[index]; }
    }

    public IntList()
    {
        items = new int[16];
    }

    public int Add(int n)
    {
        if (count == items.Length)
        {
            int[] value = new int[count * 2];
            Array.Copy(items, 0, value, 0, count);
            items = value;
        }

        items[count] = n;

        // Returns the slot index the value went into, then advances count.
        return count++;
    }

    public int[] ToArray()
    {
        int[] value = new int[count];
        Array.Copy(items, 0, value, 0, count);
        return value;
    }
}
