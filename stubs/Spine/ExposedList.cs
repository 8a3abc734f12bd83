// Stand-in for Spine.ExposedList<T> (Spine runtime): a list whose backing array is open to read.
namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                System.Array.Resize(ref Items, Items.Length * 2);
            }
            Items[Count++] = item;
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new System.ArgumentOutOfRangeException(nameof(index));
            }
            Count--;
            System.Array.Copy(Items, index + 1, Items, index, Count - index);
            Items[Count] = default(T);
        }

        /// <summary>Makes the list at least size long, filling new slots with default values.</summary>
        internal void EnsureSize(int size)
        {
            if (size > Items.Length)
            {
                System.Array.Resize(ref Items, System.Math.Max(size, Items.Length * 2));
            }
            if (size > Count)
            {
                Count = size;
            }
        }
    }
}
