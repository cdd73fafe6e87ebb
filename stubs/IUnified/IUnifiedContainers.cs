// Stand-in of the IUnified asset: a live list view over the Results of a list of containers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Assets.IUnified
{
    public class IUnifiedContainers<TContainer, TResult> : IList<TResult>
        where TContainer : IUnifiedContainer<TResult>, new()
        where TResult : class
    {
        readonly Func<List<TContainer>> containers;

        public IUnifiedContainers(Func<List<TContainer>> containers)
        {
            this.containers = containers;
        }

        // The list is read on every use; a null list reads as empty.
        List<TContainer> Containers
        {
            get { return containers() ?? new List<TContainer>(); }
        }

        public TResult this[int index]
        {
            get { return Containers[index].Result; }
            set { Containers[index].Result = value; }
        }

        public int Count { get { return Containers.Count; } }
        public bool IsReadOnly { get { return false; } }

        public int IndexOf(TResult item) { return Containers.FindIndex(c => c.Result == item); }
        public bool Contains(TResult item) { return IndexOf(item) >= 0; }
        public void Insert(int index, TResult item) { containers().Insert(index, new TContainer { Result = item }); }
        public void Add(TResult item) { containers().Add(new TContainer { Result = item }); }
        public void RemoveAt(int index) { containers().RemoveAt(index); }
        public void Clear() { Containers.Clear(); }
        public void CopyTo(TResult[] array, int index) { this.ToList().CopyTo(array, index); }

        public bool Remove(TResult item)
        {
            int index = IndexOf(item);
            if (index >= 0) RemoveAt(index);
            return index >= 0;
        }

        public IEnumerator<TResult> GetEnumerator() { return Containers.Select(c => c.Result).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class IUnifiedContainerExtensions
    {
        public static List<TContainer> ToContainerList<TContainer, TResult>(this IList<TResult> results)
            where TContainer : IUnifiedContainer<TResult>, new()
            where TResult : class
        {
            return results.Select(r => new TContainer { Result = r }).ToList();
        }
    }
}
