/*
 * Every value is explicit, so reordering members keeps each number. Zero is SUCCESS, and each
 * other value names a kind of failure.
 */
namespace WelroLio.Core.Web
{
	public enum ERegistrationResult
	{
		SUCCESS = 0,
		FAILURE_UNKNOWN_ACTIVATION_CODE = 1,
		FAILURE_INVALID_SERIAL_NUMBER = 2,
		FAILURE_SERVER_ERROR = 3,
		FAILURE_INVALID_PRODUCT_NAME = 4,
		FAILURE_NO_REMAINING_ACTIVATIONS = 5,
		FAILURE_UPDATE_ERROR = 6
	}
}
