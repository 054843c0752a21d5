/*
 * Keeps template variable functions keyed by method name without regard to case, so "Format" and
 * "format" refer to the same entry.
 */
using System;
using System.Collections.Generic;

namespace VTemplate.Engine
{
    /// <summary>
    /// 模板变量方法集合
    /// </summary>
    public class VariableFunctionCollection : Dictionary<string, VariableFunction>
    {
        public VariableFunctionCollection()
            : base(StringComparer.InvariantCultureIgnoreCase)
        { 

        }

        /// <summary>
        /// 添加变量方法
        /// </summary>
        /// <param name="function">方法</param>
        public void Add(VariableFunction function)
        {
            // A null function is ignored, and a second function with an existing method name makes
            // Dictionary.Add throw ArgumentException.
            if(function!=null)base.Add(function.Method.Name, function);
        }

    }
}
