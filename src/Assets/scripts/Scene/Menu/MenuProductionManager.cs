using UnityEngine;

// メインメニューの演出
// 骨組みのみ: 中身は後で書く。
public class MenuProductionManager : Singleton<MenuProductionManager>
{
	public void BeginMainMenuAnimation()
	{
		throw new System.NotImplementedException();
	}
}
