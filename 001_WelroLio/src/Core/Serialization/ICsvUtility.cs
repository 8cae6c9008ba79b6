/*
 * Adds to display-name conversion a header-line search returning the name column and first color
 * column indexes.
 */
namespace WelroLio.Core.Serialization
{
	public interface ICsvUtility : IDisplayNameConverter
	{
		void GetFirstColumnHeaderIndex(string headerLine, string colorHeaderToFind, out int colorNameIndex, out int colorFirstColumnIndex);
	}
}
