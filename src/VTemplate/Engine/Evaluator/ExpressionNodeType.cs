namespace VTemplate.Engine.Evaluator
{
    /// <summary>
    /// 表示表达式中的元素的类型
    /// </summary>
    public enum ExpressionNodeType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown,

        #region 数学运算符

        /// <summary>
        /// +
        /// </summary>
        Plus,
        /// <summary>
        /// -
        /// </summary>
        Subtract,
        /// <summary>
        /// *
        /// </summary>
        MultiPly,
        /// <summary>
        /// /
        /// </summary>
        Divide,
        /// <summary>
        /// (
        /// </summary>
        LParentheses,
        /// <summary>
        /// )
        /// </summary>
        RParentheses,
        /// <summary>
        /// %
        /// </summary>
        Mod,
        /// <summary>
        /// ^
        /// </summary>
        Power,
        /// <summary>
        /// &
        /// </summary>
        BitwiseAnd,
        /// <summary>
        /// |
        /// </summary>
        BitwiseOr,
        /// <summary>
        /// &&
        /// </summary>
        And,
        /// <summary>
        /// ||
        /// </summary>
        Or,
        /// <summary>
        /// !
        /// </summary>
        Not,

        /// <summary>
        /// ==
        /// </summary>
        Equal,
        /// <summary>
        /// !=
        /// </summary>
        Unequal,
        /// <summary>
        /// >
        /// </summary>
        GT,
        /// <summary>
        /// <
        /// </summary>
        LT,
        /// <summary>
        /// >=
        /// </summary>
        GTOrEqual,
        /// <summary>
        /// <=
        /// </summary>
        LTOrEqual,
        /// <summary>
        /// <<
        /// </summary>
        LShift,
        /// <summary>
        /// >>
        /// </summary>
        RShift,

        #endregion

        /// <summary>
        /// 数字
        /// </summary>
        Numeric
    }
}
