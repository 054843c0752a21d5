/*
 * Loop counter handed to templates while they iterate over data. It holds the current index as a
 * decimal, plus first-row and last-row flags that its creator sets. Through IConvertible it
 * converts like a number, and through IComparable it compares against other values after
 * converting them to decimal.
 */
using System;

namespace VTemplate.Engine
{
	/// <summary>
	/// 数据遍历索引
	/// </summary>
	public class LoopIndex : System.IConvertible, System.IComparable
	{
		/// <summary>
		/// 遍历索引值
		/// </summary>
		public decimal Value;
		/// <summary>
		/// 是否为首行
		/// </summary>
		public bool IsFirst;
		/// <summary>
		/// 是否为末行
		/// </summary>
		public bool IsLast;


		public LoopIndex(decimal value)
		{
			this.Value = value;
		}

		/// <summary>
		/// 是否偶数行
		/// </summary>
		public bool IsEven
		{
			get
			{
				// Uses the decimal remainder: 0 and 4 are even, 3 is not, and 2.5 leaves 0.5, so
				// it is not even.
				return this.Value % 2 == 0;
			}
		}

		#region IConvertible 成员

		public override string ToString()
		{
			return Value.ToString();
		}

		public TypeCode GetTypeCode()
		{
			return this.Value.GetTypeCode();
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			return System.Convert.ToBoolean(Value, provider);
		}

		public byte ToByte(IFormatProvider provider)
		{
			return System.Convert.ToByte(Value, provider);
		}

		/// <summary>
		/// Convert.ToChar and Convert.ToDateTime reject decimal input with an InvalidCastException,
		/// so these two conversions always throw.
		/// </summary>
		public char ToChar(IFormatProvider provider)
		{
			return System.Convert.ToChar(Value, provider);
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			return System.Convert.ToDateTime(Value, provider);
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			return System.Convert.ToDecimal(Value, provider);
		}

		public double ToDouble(IFormatProvider provider)
		{
			return System.Convert.ToDouble(Value, provider);
		}

		public short ToInt16(IFormatProvider provider)
		{
			return System.Convert.ToInt16(Value, provider);
		}

		public int ToInt32(IFormatProvider provider)
		{
			// Convert rounds the decimal to the nearest integer, with halves going to the even
			// number: 2.5 becomes 2 and 3.5 becomes 4. Values outside the target range throw
			// OverflowException.
			return System.Convert.ToInt32(Value, provider);
		}

		public long ToInt64(IFormatProvider provider)
		{
			return System.Convert.ToInt64(Value, provider);
		}

		public sbyte ToSByte(IFormatProvider provider)
		{
			return System.Convert.ToSByte(Value, provider);
		}

		public float ToSingle(IFormatProvider provider)
		{
			return System.Convert.ToSingle(Value, provider);
		}

		public string ToString(IFormatProvider provider)
		{
			return System.Convert.ToString(this.Value, provider);
		}

		public object ToType(Type conversionType, IFormatProvider provider)
		{
			return ((IConvertible)Value).ToType(conversionType, provider);
		}

		public ushort ToUInt16(IFormatProvider provider)
		{
			return System.Convert.ToUInt16(Value, provider);
		}

		public uint ToUInt32(IFormatProvider provider)
		{
			return System.Convert.ToUInt32(Value, provider);
		}

		public ulong ToUInt64(IFormatProvider provider)
		{
			return System.Convert.ToUInt64(Value, provider);
		}

		#endregion

		#region IComparable 成员

		public int CompareTo(Object obj)
		{
			// Null and DBNull sort below any index, so the result is 1.
			if (obj == null || obj == DBNull.Value)
				return 1;

			decimal val;
			if (!(obj is decimal))
			{
				// Non-decimal operands are converted with Utility.ConverToDecimal before the
				// decimal comparison.
				val = Utility.ConverToDecimal(obj);
			}
			else
			{
				val = (decimal)obj;
			}
			return this.Value.CompareTo(val);
		}

		#endregion
	}
}
