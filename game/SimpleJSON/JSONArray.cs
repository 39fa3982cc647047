/*
 * JSON array node: an ordered list of child nodes with index access, removal, enumeration, text
 * output, and a binary form written as a tag byte, a count and then each child in order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();
		
		public override JSONNode this[int aIndex] 
		{ 
			get 
			{
				// Reading out of range returns a JSONLazyCreator bound to this array instead of
				// throwing.
				if (aIndex<0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex]; 
			}
			set 
			{ 
				// Writing to any out-of-range index, negative ones included, appends, so arr[99] =
				// x on an empty array puts x at index 0.
				if (aIndex<0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value; 
			}
		}

		public override JSONNode this[string aKey] 
		{ 
			// String keys have no meaning in an array: reading gives null and writing appends.
			get { return null; }
			set { m_List.Add(value); }
		}
		
		public override int Count
		{
			get { return m_List.Count; }
		}
		
		/// <summary>
		/// The key is dropped and the item is appended.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}
		
		public override JSONNode Remove(int aIndex) 
		{
			// An out-of-range index returns null and leaves the list unchanged.
			if (aIndex<0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}
		
		public override JSONNode Remove(JSONNode aNode) 
		{
			// Removes the first equal entry, if any, and returns the argument either way.
			m_List.Remove(aNode);
			return aNode;
		}
		
		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach(JSONNode N in m_List)
					yield return N;
			}
		}
		public IEnumerator GetEnumerator()
		{
			foreach(JSONNode N in m_List)
				yield return N;
		}
		
		public override string ToString()
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				// The opening bracket and space are two characters, so any greater length means an
				// item is already written and a separator is due.
				if (result.Length > 2)
					result += ", ";
				result += N.ToString();
			}
			result += " ]";
			return result;
		}

		public override string ToString(string aPrefix)
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				// The length passes 3 once the first item is written, because each item adds a
				// newline, the prefix and an indent.
				if (result.Length > 3)
					result += ", ";
				result += "\n" + aPrefix + "   ";
				result += N.ToString(aPrefix+"   ");
			}
			result += "\n" + aPrefix + "]";
			return result;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			// BinaryWriter writes the count as a four-byte int, ahead of the children, so a reader
			// knows how many to read.
			aWriter.Write(m_List.Count);
			for(int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}
	} // End of JSONArray
}
