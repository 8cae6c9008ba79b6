/*
 * Declares setting clipboard data and checking for or reading data of a given type.
 */
namespace WelroLio.Core.UI
{
	public interface IClipboardUtility
	{
		void SetClipboardData(object value);
		bool HasClipboardDataOfType<T>();
		T GetClipboardDataOfType<T>();
	}
}
