/*
 * Declares an empty class with only a parameterless constructor and no members.
 */
namespace A
{
	public class XmlZipLibrary
	{
		public XmlZipLibrary()
		{

		}
	}
}
