namespace WelroLio.Core.Relations
{
	/// <summary>
	/// Relation worker that builds the harmony relation palette from one source colour.
	/// </summary>
	public interface IHarmonyRelationWorker : IRelationWorker
	{
	}
}
