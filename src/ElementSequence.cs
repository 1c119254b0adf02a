using UnityEngine;

public class ElementSequence<T>
{
	T[] elements;
	int next;

	public ElementSequence(T[] _elements)
	{
		elements = _elements;
	}

	// Hands the elements out in turn, starting over after the last
	public T GetNext()
	{
		T element = elements[next];
		next = (next + 1) % elements.Length;
		return element;
	}
}
