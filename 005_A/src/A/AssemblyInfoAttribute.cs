/*
 * Attribute that accepts one string and discards it, so it carries no data.
 */
using System;
namespace A
{
	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
