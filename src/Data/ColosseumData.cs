using Metadata;
using SchemaData;

namespace Data
{
	/// <summary>
	/// Colosseum rank state: the server schema plus the metadata row for its rank.
	/// </summary>
	public class ColosseumData : Data
	{
		[ResourceManagerNew.LoadResource]
		public Metadata.Colosseum metadata;

		public SchemaData.Colosseum schemadata;

		/// <summary>
		/// Refresh must run before GetRankupRate, because metadata is only set here.
		/// </summary>
		public override bool Refresh(int more = 0)
		{
			metadata = TableDataManager.GetMetadata<Metadata.Colosseum>(schemadata.Rank);
			return true;
		}

		public float GetRankupRate()
		{
			// Score as a share of the promotion threshold; a threshold of 0 yields infinity or
			// NaN.
			return (float)schemadata.Score / (float)metadata.Promotion;
		}
	}
}
