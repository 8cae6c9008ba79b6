/*
 * NotSet is first, so a default-initialized value reads as NotSet.
 */
namespace WelroLio.Core.Web
{
	public enum RegistrationWebServiceModelRequestTypes
	{
		NotSet,
		RegisterProduct,
		DeactivateProduct
	}
}
