/*
 * Shows the map's common text window, picking the front or back entry from the FrontAndBack state;
 * does nothing without a game manager.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
	[SerializeField]
	FrontAndBack self;
	public void CommonTextShow(string calltag)
	{
		if(Singleton<BaseGameManager>.Instance != null)Singleton<BaseGameManager>.Instance.TextWindowShow_Common(calltag);
	}
	public void StageTextShow(string calltag)
	{
		if(Singleton<BaseGameManager>.Instance != null)Singleton<BaseGameManager>.Instance.TextWindowShow_Stage(calltag);
	}
	public void ShowEvent()
	{
		if(self.IsFront)CommonTextShow("洋風(中)の地図表");
		else CommonTextShow("洋風(中)の地図裏");
	}
}
