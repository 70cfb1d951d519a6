/*
 * A navigation button on the score screen. OnClick plays the sound and the ANI_Pressed animation
 * only while the button is enabled. OnAction branches on NavigateTo and loads the home,
 * stage-select, game or next-stage scene. A retry in infinite mode costs one rib. When the player
 * has none, it asks ScoreSceneManager to offer a cash purchase and registers OnPurchaseRib as the
 * reply handler.
 */
using UnityEngine;

public class NavigateBtnHandler : MonoBehaviour
{
	public ScoreSceneManager ScoreMgr;
	public NavBtn NavigateTo;
	public AudioClip acClick;

	/// <summary>
	/// ScoreSceneManager turns this off while a rib payment is pending, so repeat clicks are
	/// ignored.
	/// </summary>
	bool bEnabled = true;

	public bool
	Enabled
	{
		get { return bEnabled; }
		set { bEnabled = value; }
	}

	void
	OnClick ()
	{
		if (bEnabled) {
			// 사운드 재생
			if (GameInfo.Singleton.Option.bEnableSoundEffect)
				AudioSource.PlayClipAtPoint (acClick, Vector3.zero);

			// 애니메이션 재생
			animation.Play ("ANI_Pressed");
		}
	}

	void
	OnAction ()
	{
		// 갈 곳에 따라 분기
		switch (NavigateTo) {
		case NavBtn.ToHome:
			Application.LoadLevel ("MainMenu");
			break;
		case NavBtn.ToStage:
			// 게임 모드 재설정
			GameInfo.Singleton.eGameMode = EGameMode.GM_Stage;

			Application.LoadLevel ("Stage_Window");
			break;
		case NavBtn.ToRetry:
			// 무한모드에서는 루비를 요구
			if (GameInfo.Singleton.eGameMode == EGameMode.GM_Infinite) {
				// 만일 루비가 모자라면 결제 창을 띄운다.
				// 만일 루비가 충분하면 게임을 한번 진행하고, 플레이 횟수를 줄여준다.
				if (GameInfo.Singleton.User.iRib < 1) {
					SSaleItem RubyPayment = GameInfo.Singleton.GetSaleItemInfo (4020001);	// 루비 구입 품목
					if (RubyPayment.ePriceType == EItemPriceType.Cash) {
						// Flagging the dialog makes ScoreSceneManager.MessageBox start the rib
						// payment when OK is pressed.
						ScoreMgr.bMsgForBuyRib = true;
						ScoreMgr.MsgHandler = OnPurchaseRib;
						string strMsg = string.Format (
							GameInfo.StringTable [StringId.AskBuyRib],
							RubyPayment.iProdCount, RubyPayment.iCash);
						ScoreMgr.MessageBox (strMsg, MsgBoxId.OK | MsgBoxId.Cancel);
					}
					else {
						ScoreMgr.bMsgForBuyRib = false;
						ScoreMgr.MessageBox (GameInfo.StringTable [StringId.NotEnoughRib],
								MsgBoxId.OK);
					}
				}
				else {
					GameInfo.Singleton.User.iRib--;
					GameInfo.Singleton.SavePlayerInfo ();

					Application.LoadLevel ("OTTWolf");
				}
			}
			else
				Application.LoadLevel ("OTTWolf");

			break;
		case NavBtn.ToNext:
			// The pre-increment advances CurrentStage before the lookup, for example from 2 to 3.
			// A disabled stage sends the player to stage select instead.
			int iStage = ++GameInfo.Singleton.CurrentStage;
			if (GameInfo.Singleton.GetStageInfo (iStage).Status.bEnabled)
				Application.LoadLevel ("OTTWolf");
			else
				Application.LoadLevel ("Stage_Window");
			break;
		}
	}

	void
	OnPurchaseRib (MsgBoxId reply)
	{
		// The handler unsubscribes first, so it runs once per purchase.
		ScoreMgr.MsgHandler -= OnPurchaseRib;

		if (reply == MsgBoxId.OK) {
			// One of the ribs just granted by OnBuyRibComplete is spent before the game loads.
			GameInfo.Singleton.User.iRib--;
			Application.LoadLevel ("OTTWolf");
		}
	}
}
