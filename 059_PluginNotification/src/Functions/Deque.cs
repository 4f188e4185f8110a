using System.Collections.Generic;

namespace Plugin_Notification.Functions
{
   /// <summary>
   /// A double-ended queue with indexed access from the front: the window of samples that
   /// SlidingWindowAccumulator adds at the back and drops from the front.
   /// </summary>
   public class Deque<T>
   {
      private readonly List<T> Items = new List<T>();

      public int Count => this.Items.Count;

      public T this[int index] => this.Items[index];

      public void AddToBack(T item)
      {
         this.Items.Add(item);
      }

      public T RemoveFromFront()
      {
         T item = this.Items[0];
         this.Items.RemoveAt(0);
         return item;
      }
   }
}
