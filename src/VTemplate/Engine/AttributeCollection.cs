/*
 * Holds an element's attributes in a dictionary keyed by name, ignoring case, so "Class" and
 * "class" are the same attribute. Adding an attribute stamps it with the owning element and
 * replaces any entry that has the same name. Lookup works by name, or by position in the
 * dictionary's enumeration order. GetValue evaluates an attribute's value and turns it into text.
 * Only the name/text overload of Add raises the Adding event.
 */
using System;
using System.Collections.Generic;

namespace VTemplate.Engine
{
	/// <summary>
	/// 元素属性集，XML用
	/// </summary>
	public class AttributeCollection : IEnumerable<Attribute>
	{
		internal Element OwnerElement;
		private Dictionary<string, Attribute> _Dictionary;

		internal AttributeCollection(Element ownerElement)
		{
			OwnerElement = ownerElement;
			_Dictionary = new Dictionary<string, Attribute>(StringComparer.OrdinalIgnoreCase);
		}

		internal AttributeCollection(Element ownerElement, Int32 capacity)
		{
			OwnerElement = ownerElement;
			_Dictionary = new Dictionary<string, Attribute>(capacity, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary> 按顺序获取属性对象 </summary>
		/// <returns>属性集合中指定位置的通用对象</returns>
		public Attribute this[int index]
		{
			get
			{
				// Out-of-range positions return null. A valid position is found by walking the
				// values enumerator from the start, so each lookup costs time proportional to the
				// index.
				if (index >= 0 && index < _Dictionary.Count)
				{
					IEnumerator<Attribute> enumtor = _Dictionary.Values.GetEnumerator();
					int i = 0;
					while (enumtor.MoveNext())
					{
						if (i == index)
						{
							return enumtor.Current;
						}
						i++;
					}

				}
				return null;
			}
		}

		/// <summary> 按名称获取属性对象 </summary>
		/// <returns>属性集合中指定名称的通用对象</returns>
		public Attribute this[string name]
		{
			get
			{
				// Null or empty names return null here rather than reaching the dictionary, which
				// would throw on a null key.
				if (string.IsNullOrEmpty(name))
					return null;

				Attribute attr;
				Boolean isFind = _Dictionary.TryGetValue(name, out attr);
				if (!isFind)
					attr = null;
				return attr;
			}
		}

		/// <summary>
		/// 获取属性值
		/// </summary>
		public String GetValue(String name)
		{
			return this.GetValue(name, String.Empty);
		}
		/// <summary>
		/// 获取属性值
		/// </summary>
		public String GetValue(String name, String defaultValue)
		{
			Attribute attr = this[name];
			// A missing attribute, or one with no value object, gives defaultValue. A value that
			// evaluates to null gives "" instead, so an attribute that is present but empty does
			// not fall back to the default.
			if (attr == null || attr.Value == null)
				return defaultValue;

			object o = attr.Value.GetValue();
			if (o == null)
			{
				return string.Empty;
			}
			return o.ToString();
		}

		internal void Add(Attribute item)
		{
			if (item == null) return;
			item.OwnerElement = OwnerElement;
			if (Contains(item.Name))
			{
				// Replacing a value under an existing key keeps the name stored when the key was
				// first added. Only the Attribute object changes.
				_Dictionary[item.Name] = item;
			}
			else
			{
				_Dictionary.Add(item.Name, item);
			}
		}

		internal void Add(String name, String text)
		{
			Attribute item = new Attribute(OwnerElement, name, text);
			Add(item);
			// The event fires after the item is already stored, so handlers see it in the
			// collection. Adds made through Add(Attribute) raise no event.
			OnAdding(item);
		}

		/// <summary> 清除属性结合的全部内容 </summary>
		internal void Clear()
		{
			_Dictionary.Clear();
		}

		/// <summary> 检查指定属性是否包含在属性集合中 </summary>
		public bool Contains(string name)
		{
			return _Dictionary.ContainsKey(name);
		}

		/// <summary> 获取属性集合中包含的属性数 </summary>
		public int Count
		{
			get
			{
				return _Dictionary.Count;
			}
		}

		internal class AttributeAddingEventArgs : EventArgs
		{
			public Attribute Item;
			public AttributeAddingEventArgs(Attribute item)
			{
				this.Item = item;
			}
		}

		internal event EventHandler<AttributeAddingEventArgs> Adding;
		protected void OnAdding(Attribute item)
		{
			// Copying the handler first means that if a subscriber unsubscribes between the null
			// check and the call, the call does not fail.
			EventHandler<AttributeAddingEventArgs> handler = Adding;
			if (handler != null)
				handler(this, new AttributeAddingEventArgs(item));
		}

		public IEnumerator<Attribute> GetEnumerator()
		{
			return _Dictionary.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _Dictionary.Values.GetEnumerator();
		}
	}
}
