/*
 * Keeps a ring of up to 20 numbers, each folded into the range 0 to 100. Get hands them back in
 * order and starts again once the filled part is used up.
 */
using UnityEngine;

namespace Scene
{
    internal static class LgcRandomNumber
    {
        private const int POOL_SIZE = 20;
        private static int[] arr;
        private static int currGetIndex;
        private static int currAddIndex;
        private static int currSize;
        static LgcRandomNumber()
        {
            arr = new int[POOL_SIZE];
            arr[0] = 0;
        }
        public static void Add(int number)
        {
            number = number < 0 ? -number : number;
            // The sign is dropped first, then values over 100 wrap: -250 becomes 250, then 48.
            number = number > 100 ? number % 101 : number;
            arr[currAddIndex] = number;
            currAddIndex++;
            if (currSize < currAddIndex)
            {
                currSize++;
            }
            if (currAddIndex >= POOL_SIZE)
            {
                currAddIndex = 0;
            }
        }
        public static int Get()
        {
            int num = arr[currGetIndex];
            currGetIndex++;
            // Get wraps at the filled size. With nothing added, it keeps returning the 0 in
            // arr[0].
            if (currGetIndex >= currSize)
            {
                currGetIndex = 0;
            }
            return num;
        }
        public static void Clear()
        {
            arr[0] = 0;
            currGetIndex = 0;
            currAddIndex = 0;
            currSize = 0;
        }
    }
}
