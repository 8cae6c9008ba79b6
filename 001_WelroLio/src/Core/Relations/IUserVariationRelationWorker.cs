/*
 * Extends the relation worker contract with a HasHistoryColors flag for user variations.
 */
namespace WelroLio.Core.Relations
{
	public interface IUserVariationRelationWorker : IRelationWorker
	{
		bool HasHistoryColors { get; }
	}
}
