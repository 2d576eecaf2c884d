/*
 * Wraps a generic LinkedList and locks on the inner list for every add, remove, search and copy,
 * while Count, First and Last read it without the lock. The inner list is public, and the chain
 * code iterates linkedListImplementation directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
public class WLinkedList<T>
{

	public WLinkedList()
	{
		linkedListImplementation = new LinkedList<T>();
	}

	public LinkedList<T> linkedListImplementation;

	public LinkedListNode<T> First
	{
		get
		{
			return linkedListImplementation.First;
		}
	}

	public LinkedListNode<T> Last
	{
		get
		{
			return linkedListImplementation.Last;
		}
	}

	public int Count()
	{
		return linkedListImplementation.Count;
	}

	public virtual void AddFirst(T value)
	{
		lock (linkedListImplementation)
		{
			linkedListImplementation.AddFirst(new LinkedListNode<T>(value));
		}
	}

	public virtual void AddFirst(LinkedListNode<T> node)
	{
		lock (linkedListImplementation)
		{
			// LinkedList throws InvalidOperationException if the node already belongs to a list.
			linkedListImplementation.AddFirst(node);
		}
	}

	public virtual void AddLast(T value)
	{
		lock (linkedListImplementation)
		{
			linkedListImplementation.AddLast(new LinkedListNode<T>(value));
		}
	}

	public virtual void AddLast(LinkedListNode<T> node)
	{
		lock (linkedListImplementation)
		{
			linkedListImplementation.AddLast(node);
		}
	}

	public virtual LinkedListNode<T> AddAfter(LinkedListNode<T> node, T value)
	{
		lock (linkedListImplementation)
		{
			return linkedListImplementation.AddAfter(node, value);
		}
	}

	public virtual LinkedListNode<T> AddBefore(LinkedListNode<T> node, T value)
	{
		lock (linkedListImplementation)
		{
			return linkedListImplementation.AddBefore(node, value);
		}
	}

	public virtual bool Remove(T value)
	{
		lock (linkedListImplementation)
		{
			// Removes only the first node equal to value under the default comparer, and returns
			// false when none matches.
			return linkedListImplementation.Remove(value);
		}
	}

	public virtual LinkedListNode<T> RemoveFirst()
	{
		lock (linkedListImplementation)
		{
			// On an empty list First is null and RemoveFirst throws InvalidOperationException.
			// Otherwise the returned node is detached but keeps its Value; RemoveLast works the
			// same way.
			LinkedListNode<T> ret = linkedListImplementation.First;
			linkedListImplementation.RemoveFirst();
			return ret;
		}
	}

	public virtual LinkedListNode<T> RemoveLast()
	{
		lock (linkedListImplementation)
		{
			LinkedListNode<T> ret = linkedListImplementation.Last;
			linkedListImplementation.RemoveLast();
			return ret;
		}
	}

	public virtual void Clear()
	{
		lock (linkedListImplementation)
		{
			linkedListImplementation.Clear();
		}
	}

	public virtual bool Contains(T value)
	{
		lock (linkedListImplementation)
		{
			return linkedListImplementation.Contains(value);
		}
	}

	public virtual LinkedListNode<T> Find(T value)
	{
		lock (linkedListImplementation)
		{
			// Returns the first node whose value matches, or null.
			return linkedListImplementation.Find(value);
		}
	}

	public virtual T[] ToArray()
	{
		lock (linkedListImplementation)
		{
			// ToArray and ToList are LINQ copies taken under the lock, so later changes to the
			// list do not reach them.
			return linkedListImplementation.ToArray();
		}
	}

	public virtual List<T> ToList()
	{
		lock (linkedListImplementation)
		{
			return linkedListImplementation.ToList();
		}
	}
}
