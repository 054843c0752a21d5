namespace VTemplate.Engine
{
	/// <summary>
	/// Constant Expression,such as a number, string.
	/// </summary>
    public class ConstantExpression : IExpression, ICloneableElement<IExpression>
	{
		private object Value;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value"></param>
        public ConstantExpression(object value)
		{
			Value=value;
		}

		#region IExpression 成员

		/// <summary>
		/// Gets the value of this expression.
		/// </summary>
		/// <returns></returns>
		public object GetValue()
		{
			return Value;
		}
		#endregion

		/// <summary>
		/// Return a string representing this value.
		/// No exception is thrown when failed.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Value==null?string.Empty:Value.ToString();
		}

		#region ICloneableExpression 成员

		/// <summary>
		/// Create a expression cloned from current expression.
		/// </summary>
        /// <param name="ownerTemplate">The Template object owned the new expression.</param>
		/// <returns></returns>
        public IExpression Clone(Template ownerTemplate)
		{
			return this;
		}

		#endregion
	}
}
