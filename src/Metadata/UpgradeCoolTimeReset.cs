/*
 * Table rows of minute thresholds and cash rates; CalcCash charges each band of minutes above a
 * row's threshold at that row's rate.
 */
using System.Collections;

namespace Metadata
{
	public class UpgradeCoolTimeReset : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Minute;
		public readonly int Cash;

		public static int CalcCash(int inMinute)
		{
			int resetmin = inMinute;
			ArrayList metadatas = TableDataManager.GetMetadatas<UpgradeCoolTimeReset>(); ;
			int totalCash = 0;
			// Rows are read in table order. Example: rows (60, 2) then (0, 5) with 90 minutes add
			// 30*2 and 60*5, so 360 / 10 gives 36.
			foreach (UpgradeCoolTimeReset metadata in metadatas)
			{
				if (resetmin > metadata.Minute)
				{
					int g = resetmin - metadata.Minute;
					resetmin = metadata.Minute; ;
					totalCash += (g * metadata.Cash); ;
				}
			}
			return totalCash/10;
		}
	}
}
