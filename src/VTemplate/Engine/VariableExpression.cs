/*
 * Evaluates a template variable followed by a chain of property and method accesses. Each link
 * holds one field name and points to its parent and next link. GetValue on a link starts from the
 * variable's current value, resolves its own field and hands the result to the next link. Clone
 * and ToString walk the same chain forward.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VTemplate.Engine.Profile;

namespace VTemplate.Engine
{
	/// <summary>
	/// 变量表达式
	/// </summary>
	public class VariableExpression : IExpression, ICloneableElement<IExpression>
	{
		public VariableIdentity VariableId;
		public string FieldName;
		public bool IsMethod;
        private VariableExpression ParentExpression;
        private VariableExpression NextExpression;

		internal VariableExpression(VariableIdentity variableId)
            :this(variableId,null,false){}

		internal VariableExpression(VariableIdentity variableId, string fieldName, bool isMethod)
		{
			this.VariableId = variableId;
			this.FieldName = fieldName;
			this.IsMethod = isMethod;
		}

        internal VariableExpression(VariableExpression parentExp, string fieldName, bool isMethod)
        {
            // Linking both ways lets GetValue build the path from the parents and pass its value
            // on to the next link.
            parentExp.NextExpression = this;
            this.ParentExpression = parentExp;
            this.VariableId = parentExp.VariableId;
            this.FieldName = fieldName;
            this.IsMethod = isMethod;
        }
		
		public object GetValue()
		{
			return GetValue(VariableId.Value);			
		}

        private object GetValue(object data)
        {
            // With no data and nothing cached for the variable, the data is returned as is and the
            // rest of the chain is skipped.
            if (Utility.IsNothing(data)&&VariableId.Variable.GetCacheCount()==0)
                return data;
            object disValue = data;
            if (!string.IsNullOrEmpty(FieldName))
            {
                bool piflag;

                List<string> lstExpName = new List<string>();
                VariableExpression varExp = this;
                // Walks up through the parents and then reverses, so the path runs from the first
                // link to this one; links Name then Length() give Name.Length().
                while (varExp != null)
                {
                    lstExpName.Add(varExp.IsMethod ? varExp.FieldName + "()" : varExp.FieldName);
                    varExp = varExp.ParentExpression;
                }
                lstExpName.Reverse();
                string expFarmat = string.Join(".", lstExpName.ToArray());
                disValue = VariableId.Variable.GetExpValue(expFarmat, out piflag);

                // A value found through GetExpValue wins; otherwise, if data exists, the field is
                // read from data itself as a method result or property.
                if (!piflag && !Utility.IsNothing(data))
                {
                    if (IsMethod)
                    {
                        disValue = Utility.GetMethodResult(data, FieldName, out piflag);
                    }
                    else
                    {
                        disValue = Utility.GetPropertyValue(data, FieldName, out piflag);
                    }
                }
            }
            if (NextExpression != null)
                return NextExpression.GetValue(disValue);
            else
                return disValue;
        }

        /// <summary>
        /// Starts from this link, not the first one, so on a later link the fields before it are
        /// left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbVarNameText = new StringBuilder();
            sbVarNameText.Append(VariableId.ToString());
            VariableExpression varExp = this;
            while (varExp != null)
            {
                if (!string.IsNullOrEmpty(varExp.FieldName))
                {
                    sbVarNameText.Append(".");
                    sbVarNameText.Append(varExp.FieldName);
                    if (varExp.IsMethod)
                        sbVarNameText.Append("()");
                }
                varExp = varExp.NextExpression;
            }
            return sbVarNameText.ToString();
        }
		//复制功能实现
        public IExpression Clone(Template ownerTemplate)
        {
            VariableIdentity newVarId = this.VariableId.Clone(ownerTemplate);
            VariableExpression newVarExp = new VariableExpression(newVarId, this.FieldName, this.IsMethod);
            // Clones the rest of the chain recursively, each link cloning the variable identity
            // for the new template, then sets the back link, which the three-argument constructor
            // leaves unset.
            if (NextExpression != null)
            {
                newVarExp.NextExpression = (VariableExpression)NextExpression.Clone(ownerTemplate);
                newVarExp.NextExpression.ParentExpression = newVarExp;
            }
            return newVarExp;
        }


	}
}
