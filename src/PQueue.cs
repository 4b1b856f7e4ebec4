/*
 * Declares a priority queue over IList, whose Enqueue takes an object with an int priority.
 */
using System;
using System.Collections;

namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Summary description for PQueue.
    /// </summary>
    public interface PQueue : ICloneable, IList, ICollection, IEnumerable
    {
        int Enqueue(object obj, int iPriority);
        object Dequeue();
        object Peek();
        void Update(int i);

    }
}
