using System;
using System.Collections;

namespace A
{
	/// <summary>
	/// A typed wrapper over CollectionBase.List, so values added through these members are
	/// PresetListNode, and CollectionBase's validation hooks still run.
	/// </summary>
	public class ItemCollection : System.Collections.CollectionBase
	{
		public ItemCollection()
		{
		}

		/// <summary>
		/// Returns the index at which the value was stored.
		/// </summary>
		public int Add(PresetListNode value)
		{
			// Invokes the Add method of the List class 
			return List.Add(value);
		}

		public void Insert(int index, PresetListNode value)
		{
			// Invokes the Insert method of the List class.
			List.Insert(index, value);
		}

		public void Remove(PresetListNode value)
		{
			// Invokes the Remove method of the List class.
			List.Remove(value);
		} 

		public bool Contains(PresetListNode value)
		{
			// Invokes the Contains method of the List class.
			return List.Contains(value);
		}

		public int IndexOf(PresetListNode value)
		{
			// Invokes the IndexOf method of the List class.
			return List.IndexOf(value);
		}

		public void CopyTo(PresetListNode[] array, int index)
		{
			// Invokes the CopyTo method of the List class.
			List.CopyTo(array, index);
		}

		// Indexer
 		public PresetListNode this[int index]
		{
			get
			{
				// The appropriate copy of the implementation is called.
				return (PresetListNode)List[index];
			} 
			set
			{
				List[index] = value;
			} 
		} 
	} // class ItemCollection
} // namespace A
