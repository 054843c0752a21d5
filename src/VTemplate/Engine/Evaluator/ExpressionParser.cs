/*
 * Splits a template expression into tokens one at a time. Each ReadNode call resumes at the stored
 * position, skips leading whitespace, and gathers characters that ExpressionNode.IsCongener
 * accepts as belonging together. It then wraps them in an ExpressionNode. ExpressionNode decides
 * the character kinds, when a token may end and the token type; the parser only tracks position
 * and throws ExpressionException on bad input.
 */
using System;
using System.Text;

namespace VTemplate.Engine.Evaluator
{
    public class ExpressionParser
    {
        private string _Expression;
        /// <summary>
        /// Index of the next unread character; only ReadNode advances it, and it never moves
        /// backwards.
        /// </summary>
        private int _Position;

        public ExpressionParser(string expression)
        {
            this._Expression = expression;
            this._Position = 0;
        }

        public string Expression
        {
            get { return _Expression; }
        }

        public int Position
        {
            get { return _Position; }
        }

        public ExpressionNode ReadNode()
        {
            // Position of the last whitespace seen after the token began; stays -1 while only
            // leading whitespace has been read.
            int spacePosition = -1;
            StringBuilder buffer = new StringBuilder(10);
            while (_Position < this._Expression.Length)
            {
                char ch = this._Expression[_Position];
                if (ExpressionNode.IsWhileSpace(ch))
                {
                    // Whitespace that is not directly after the remembered one throws; a run of
                    // spaces at 4 then 5 passes, because 5 - 4 is 1.
                    if (spacePosition >= 0 && _Position - spacePosition > 1)
                    {
                        throw new ExpressionException(string.Format("表达式\"{0}\"在位置({1})上的字符非法!", _Expression, _Position));
                    }
                    if (buffer.Length == 0)
                    {
                        spacePosition = -1;
                    }
                    else
                    {
                        spacePosition = _Position;
                    }

                    _Position++;
                }
                else
                {
                    // A character that does not fit the last buffered one is left unread, so the
                    // next call starts with it.
                    if (buffer.Length == 0 || ExpressionNode.IsCongener(ch, buffer[buffer.Length - 1]))
                    {
                        _Position++;
                        buffer.Append(ch);
                    }
                    else
                    {
                        break;
                    }

                    // When NeedMoreOperator rejects the character just consumed, the token ends at
                    // once.
                    if (!ExpressionNode.NeedMoreOperator(ch))
                    {
                        break;
                    }
                }
            }

            // Null means the input is used up, including when only trailing whitespace was left.
            if (buffer.Length == 0)
                return null;
            
            ExpressionNode result = new ExpressionNode(buffer.ToString());
            if (result.Type == ExpressionNodeType.Unknown)
            {
                // The reported position is _Position minus the token length; token "ab" read up to
                // position 5 reports 3.
                throw new ExpressionException(string.Format("表达式\"{0}\"在位置({1})上的字符\"{2}\"非法!", _Expression, _Position - result.Value.Length, result.Value));
            }

            return result;
        }
    }
}
