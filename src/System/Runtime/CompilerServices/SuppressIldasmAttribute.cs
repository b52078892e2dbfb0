/*
 * Declares an attribute with no members in the System.Runtime.CompilerServices namespace.
 */
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    public sealed class SuppressIldasmAttribute : Attribute
	{
		public SuppressIldasmAttribute()
		{
		}
	}
}
