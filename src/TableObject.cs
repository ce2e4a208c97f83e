/*
 * Base class for all data tables. It adds version and update-time fields, plus helpers that
 * convert int arrays to and from '^'-separated strings, for example "3^5^7" to {3, 5, 7} and back.
 */
using UnityEngine;
using System;

public class TableObject : MonoBehaviour {
    public int version;
    public string lastUpdateTime;
    char[] stringSeparators = new char[] { '^' };

    protected int[] ConvertStringToIntArray(string str)
    {
        // An empty string gives null, not an empty array; a non-numeric piece, such as the empty
        // one in "1^^2", makes int.Parse throw.
        if (str == string.Empty)
            return null;

        return Array.ConvertAll<string, int>(str.Split(stringSeparators), int.Parse);
    }

    protected string ConvertIntArrayToString(int[] array)
    {
        // A null array becomes "", which the other helper turns back into null.
        if (array == null)
            return string.Empty;

        string str = string.Empty;
        for (int i = 0; i < array.Length; i ++)
        {
            if (i != 0)
                str += stringSeparators[0];

            str += array[i].ToString();
        }

        return str;
    }
}
