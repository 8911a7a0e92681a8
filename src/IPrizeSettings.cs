/*
 * Read-only prize tuning: lifetime and score per item, a shared move duration and height, and
 * sushi data chosen by combo count.
 */
using System.Collections.Generic;


namespace Gardador.SBW
{
	public interface IPrizeSettings
	{
		float GetLifeTime(ItemID itemID);
		float GetMoveDuration { get; }
		float GetMoveHeight { get; }
		int GetScore(ItemID itemID);

		IEnumerable<PrizeSushiData> GetMatchSushiDatas(int hitComboCount);
	}

}
