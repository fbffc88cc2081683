using System.Collections.Generic;

namespace PrivaNor.Utility
{
    /// <summary>
    /// A list that ignores an item equal to one it already holds. XmlSerializer fills it through
    /// Add, so a stored file with repeats loads without them.
    /// </summary>
    public class ListWithoutDuplicates<T> : List<T>
    {
        public new void Add(T item)
        {
            if (!Contains(item))
            {
                base.Add(item);
            }
        }
    }
}
