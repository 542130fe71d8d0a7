/*
 * Pools instances of T. get first moves busy items that checkIsFree reports as free back to the
 * free list. It then reuses the oldest free item or creates a new one, and returns default(T) once
 * MaxSize items are busy.
 */
using System;
using System.Collections.Generic;

public class ObjectPool<T>
{
	public int MaxSize;

	public delegate T CreateInstance();
	public delegate bool IsFreeDelegate(T item);

	private IsFreeDelegate checkIsFree;
	private CreateInstance createInstanceDelegate;
	
	private List<T> busyObjects;
	private List<T> freeObjects;
	
	private ObjectPool(int maxSize = 0)
	{
		busyObjects = new List<T>();
		freeObjects = new List<T>();
		
		MaxSize = maxSize;
	}

	/// <summary>
	/// Chains to the private constructor, so MaxSize starts at 0 and get returns default(T) until
	/// MaxSize is raised.
	/// </summary>
	public ObjectPool(CreateInstance _createInstanceDelegate, IsFreeDelegate _checkIsFree) : this()
	{
		checkIsFree = _checkIsFree;
		createInstanceDelegate = _createInstanceDelegate;
	}
	
	void moveFreeObjects()
	{
		List<T> releasedObjects = busyObjects.FindAll(delegate(T o) { return checkIsFree(o); });
		
		foreach (T curObj in releasedObjects)
		{
			busyObjects.Remove(curObj);
			
			// Released items beyond MaxSize free slots are dropped from the pool.
			if (MaxSize >= 0 && freeObjects.Count < MaxSize)
			{
				freeObjects.Add(curObj);
			}
		}
	}
	
	public T get()
	{
		moveFreeObjects();
		
		if (busyObjects.Count >= MaxSize)
		{
			return default(T);
		}
		T newObj;
		if (freeObjects.Count == 0)
		{
			newObj = createInstanceDelegate();
		}
		else // take from already created instances
		{
			newObj = freeObjects[0];
			freeObjects.RemoveAt(0);
		}
		
		busyObjects.Add(newObj);
		
		return newObj;
	}
}
