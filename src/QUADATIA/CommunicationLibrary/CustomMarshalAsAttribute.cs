/*
 * Attribute that carries three size settings: a fixed size, a size-field name and an array size.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
	public sealed class CustomMarshalAsAttribute : Attribute
	{   
		public int SizeConst;
		public string SizeField;
		public int ArraySize;
        public CustomMarshalAsAttribute()
        {

        }
	}
}
