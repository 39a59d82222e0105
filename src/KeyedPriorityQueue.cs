using System;
using System.Collections.Generic;

/// <summary>
/// A binary min-heap of values ordered by priority, with each entry findable by its key for
/// Remove. Equal priorities leave in the order they were queued. HeadChanged fires whenever the
/// value at the head changes.
/// </summary>
public class KeyedPriorityQueue<TKey, TValue, TPriority> where TValue : class
{
    private class Node
    {
        public TKey key;
        public TValue value;
        public TPriority priority;
        public long order;
    }

    private List<Node> heap = new List<Node>();
    private Dictionary<TKey, Node> nodes = new Dictionary<TKey, Node>();
    private IComparer<TPriority> comparer = Comparer<TPriority>.Default;
    private long nextOrder;

    public event EventHandler<KeyedPriorityQueueHeadChangedEventArgs<TValue>> HeadChanged;

    public int Count
    {
        get { return heap.Count; }
    }

    /// <summary>
    /// A key that is already queued throws.
    /// </summary>
    public void Enqueue(TKey key, TValue value, TPriority priority)
    {
        TValue oldHead = Peek();
        Node node = new Node { key = key, value = value, priority = priority, order = nextOrder++ };
        nodes.Add(key, node);
        heap.Add(node);
        siftUp(heap.Count - 1);
        raiseHeadChanged(oldHead);
    }

    /// <summary>
    /// Takes the value with the lowest priority; throws when empty.
    /// </summary>
    public TValue Dequeue()
    {
        if (heap.Count == 0)
        {
            throw new InvalidOperationException("KeyedPriorityQueue is empty");
        }
        TValue oldHead = heap[0].value;
        removeAt(0);
        raiseHeadChanged(oldHead);
        return oldHead;
    }

    /// <summary>
    /// The head without removing it, or null when empty.
    /// </summary>
    public TValue Peek()
    {
        return heap.Count > 0 ? heap[0].value : null;
    }

    /// <summary>
    /// Takes out the value queued under key and returns it, or null when the key is not queued.
    /// </summary>
    public TValue Remove(TKey key)
    {
        Node node;
        if (!nodes.TryGetValue(key, out node))
        {
            return null;
        }
        TValue oldHead = Peek();
        removeAt(heap.IndexOf(node));
        raiseHeadChanged(oldHead);
        return node.value;
    }

    private void removeAt(int index)
    {
        Node node = heap[index];
        nodes.Remove(node.key);
        int last = heap.Count - 1;
        heap[index] = heap[last];
        heap.RemoveAt(last);
        if (index < heap.Count)
        {
            siftUp(index);
            siftDown(index);
        }
    }

    private bool less(Node a, Node b)
    {
        int c = comparer.Compare(a.priority, b.priority);
        return c < 0 || (c == 0 && a.order < b.order);
    }

    private void siftUp(int i)
    {
        while (i > 0)
        {
            int parent = (i - 1) / 2;
            if (!less(heap[i], heap[parent]))
            {
                break;
            }
            swap(i, parent);
            i = parent;
        }
    }

    private void siftDown(int i)
    {
        while (true)
        {
            int smallest = i;
            int left = 2 * i + 1;
            int right = left + 1;
            if (left < heap.Count && less(heap[left], heap[smallest]))
            {
                smallest = left;
            }
            if (right < heap.Count && less(heap[right], heap[smallest]))
            {
                smallest = right;
            }
            if (smallest == i)
            {
                break;
            }
            swap(i, smallest);
            i = smallest;
        }
    }

    private void swap(int a, int b)
    {
        Node tmp = heap[a];
        heap[a] = heap[b];
        heap[b] = tmp;
    }

    private void raiseHeadChanged(TValue oldHead)
    {
        TValue newHead = Peek();
        if (HeadChanged != null && oldHead != newHead)
        {
            HeadChanged(this, new KeyedPriorityQueueHeadChangedEventArgs<TValue>(oldHead, newHead));
        }
    }
}
