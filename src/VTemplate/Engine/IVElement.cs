using System;
namespace VTemplate.Engine
{
    /// <summary>
    /// 提供可以克隆自已的元素
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICloneableElement<T>
    {
        /// <summary>
        /// 在所有者Template上克隆
        /// </summary>
        /// <param name="ownerTemplate"></param>
        /// <returns></returns>
        T Clone(Template ownerTemplate);
    }

    /// <summary>
    /// 表示元素要具有在编译后输出显示的能力
    /// </summary>
    public interface ITemplateRender
    {
        void PreRender(Template template);
    }

    /// <summary>
    /// Template Expression
    /// </summary>
    public interface IExpression : ICloneableElement<IExpression>
    {
        object GetValue();
    }

    /// <summary>
    /// Attributes Element Interface
    /// Attributes Element is VTemplate Special OOP Element. and Interface IAttributesElement Include Attribute of Element. 
    /// </summary>
    public interface IAttributesElement
    {
        AttributeCollection Attributes { get; }
    }
}
