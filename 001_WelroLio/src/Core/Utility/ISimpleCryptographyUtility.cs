/*
 * Encrypts and decrypts a string with a password; both calls take a string and return a string.
 */
namespace WelroLio.Core.Utility
{
	public interface ISimpleCryptographyUtility
	{
		string EncryptString(string cleartext, string password);
		string DecryptString(string ciphertext, string password);
	}
}
