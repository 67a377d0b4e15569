// Stand-in for Malee ReorderableList (ReorderableArray<T>, ReorderableAttribute): a plain list; the attribute only marks fields for the inspector.
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
	public class ReorderableArray<T> : List<T>
	{
		public int Length
		{
			get { return Count; }
		}
	}

	public class ReorderableAttribute : PropertyAttribute
	{
	}
}
