using System;
using UnityEngine;

/// <summary>
/// Represents the event arguments for the <see cref="KeyedPriorityQueue{T}.HeadChanged" /> event.
/// </summary>
/// <typeparam name="T">The type of the element being stored in the queue.</typeparam>
public sealed class KeyedPriorityQueueHeadChangedEventArgs<T> : EventArgs where T : class
{
    /// <summary>
    /// Represents the element that is the new head of the queue.
    /// </summary>
    private T newFirstElement;

    /// <summary>
    /// Represents the element that was previously at the head of the queue.
    /// </summary>
    private T oldFirstElement;

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyedPriorityQueueHeadChangedEventArgs{T}" /> class.
    /// </summary>
    /// <param name="oldFirstElement">The element that was previously at the head of the queue.</param>
    /// <param name="newFirstElement">The element that is the new head of the queue.</param>
    public KeyedPriorityQueueHeadChangedEventArgs(T oldFirstElement, T newFirstElement)
    {
        // Both values are stored as given. Either may be null, since nothing here checks them.
        this.oldFirstElement = oldFirstElement;
        this.newFirstElement = newFirstElement;
    }

    /// <summary>
    /// Gets the newly updated first (head) element of the queue.
    /// </summary>
    /// <value>
    /// The elemement that is now at the head of the queue.
    /// </value>
    public T NewFirstElement
    {
        // There are only getters, so after construction every handler sees the same pair.
        get { return newFirstElement; }
    }

    /// <summary>
    /// Gets the first (head) element of the queue before it was updated.
    /// </summary>
    /// <value>
    /// The element that was previously at the head of the queue before it was updated.
    /// </value>
    public T OldFirstElement
    {
        // Compare with NewFirstElement to tell what moved off the head.
        get { return oldFirstElement; }
    }
}
