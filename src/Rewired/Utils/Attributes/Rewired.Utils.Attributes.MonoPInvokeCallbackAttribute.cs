using System;

namespace Rewired.Utils.Attributes
{
	/// <summary>
	/// Marks a static method that native code calls back through a delegate of the given type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type delegateType)
		{
		}
	}
}
