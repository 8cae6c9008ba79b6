namespace WelroLio.Core.Relations
{
	/// <summary>
	/// Relation worker that builds the similar relation palette from one source colour.
	/// </summary>
	public interface ISimilarRelationWorker : IRelationWorker
	{
	}
}
