/*
 * Keeps template variables keyed by name without regard to case, and adding a name that already
 * exists replaces the earlier Variable. Lookups by name or position return null instead of
 * throwing. SetValue sends a dotted expression to the named variable and hands anything after the
 * first dot to that variable's SetExpValue.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace VTemplate.Engine
{
	public class VariableCollection : IEnumerable<Variable>
	{
		Dictionary<string, Variable> _Dictionary;

		internal VariableCollection()
		{
			_Dictionary = new Dictionary<string, Variable>(StringComparer.InvariantCultureIgnoreCase);
		}
		public VariableCollection(int capacity)
		{
			_Dictionary = new Dictionary<string, Variable>(capacity, StringComparer.InvariantCultureIgnoreCase);
		}

		public Variable this[int index]
		{
			get 
			{
				// Positional access walks the values from the start each time, in the dictionary's
				// enumeration order; an index outside 0..Count-1 gives null.
				if (index >= 0 && index < _Dictionary.Count)
				{
					Dictionary<string, Variable>.ValueCollection.Enumerator enu = _Dictionary.Values.GetEnumerator();
					int i = 0;
					while (enu.MoveNext())
					{
						if (i == index)
						{
							return enu.Current;
						}
						i++;
					}
				}
				return null; 
			}
		}
		public Variable this[string name]
		{
			get 
			{
				if (string.IsNullOrEmpty(name))return null;
				Variable v;
				bool b = _Dictionary.TryGetValue(name,out v);
				if (!b)v = null;
				return v;
			}
		}
		internal void Add(Variable item)
		{
			if (item == null)return;
			if (Contains(item.Name))
			{
				_Dictionary[item.Name] = item;
			}
			else
			{
				_Dictionary.Add(item.Name, item);
			}
		}
		internal void Clear()
		{
			_Dictionary.Clear();
		}
		public bool Contains(string name)
		{
			return _Dictionary.ContainsKey(name);
		}
		public int Count
		{
			get { return _Dictionary.Count; }
		}
		public void SetValue(string varExp, object value)
		{
			if (string.IsNullOrEmpty(varExp)) throw new ArgumentNullException("varExp");
			// Splits at the first dot only, e.g. "user.name.first" gives "user" and "name.first".
			// An unknown variable name is ignored without error.
			string[] vas = varExp.Split(".".ToCharArray(), 2);
			Variable v = this[vas[0]];
            if (v != null)
            {
                if (vas.Length == 1)
                {
                    v.Value = value;
                }
                else if (vas.Length == 2)
                {
                    v.SetExpValue(vas[1], value);
                }
            }
		}
		#region IEnumerable<Variable> 成员

		public IEnumerator<Variable> GetEnumerator()
		{
			return _Dictionary.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable 成员

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _Dictionary.Values.GetEnumerator();
		}

		#endregion
	}
}
