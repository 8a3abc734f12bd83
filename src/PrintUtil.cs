/*
 * Logs bytes as comma-separated decimals at error level; [1, 2] logs "1,2,".
 */
using UnityEngine;

internal static class PrintUtil
{
    public static void Print(byte[] arr)
    {
        string str = "";
        for (int i = 0; i < arr.Length; i++)
        {
            str += (arr[i] + ",");
        }
        Debug.LogError(str);
    }
}
