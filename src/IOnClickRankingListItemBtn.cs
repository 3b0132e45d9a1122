/*
 * Receives a praise request from a ranking item: the rank's JSON, the item's object, and whether
 * it is the simple variant.
 */
using UnityEngine;

public interface IOnClickRankingListItemBtn
{
    void ToPraise(JSONObject rankInfo, GameObject rankingItemObj, bool isSimple);
}
