namespace WelroLio.Core.Relations
{
	/// <summary>
	/// Relation worker that builds the variation relation palette from one source colour.
	/// </summary>
	public interface IVariationRelationWorker : IRelationWorker
	{
	}
}
