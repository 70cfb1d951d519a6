/*
 * Runs the results screen after a play. Start fits the UI to 1280x720. If stage 3 was cleared
 * while infinite mode is still locked, it activates the game. Otherwise it fills in the player,
 * item slots, scores, stars and gold earned, and sets the retry button to Next or Retry. The
 * earned gold is either credited at once or held behind a cash offer to multiply it. MessageBox
 * shows the dialog. When the dialog is closed with a null message, the two purchase flags decide
 * which SMS payment starts, and the SMS callbacks grant the ribs or the multiplied gold.
 */
using UnityEngine;

public class ScoreSceneManager : MonoBehaviour
{
	public UIRoot			uiRoot;
	public Camera			uiCamera;
	/// <summary>
	/// Four item-slot widgets, indexed the same as EquippedSkin.Slots.
	/// </summary>
	public GameObject[]		uiItem = new GameObject[4];
	public GameObject		uiPlayerName;
	public GameObject		uiPlayerLevel;
	public GameObject		uiCharacter;
	/// <summary>
	/// Three star sprites, lit from index 0 up to the star count.
	/// </summary>
	public GameObject[]		uiStar = new GameObject[3];
	public GameObject		uiPlayScore;
	public GameObject		uiBestScore;
	public GameObject		uiBestCombo;
	public GameObject		uiPlayerGold;
	GameObject				uiMsgPanel;
	GameObject				uiPanel;

	/// <summary>
	/// Set by NavigateBtnHandler. OnBuyRibComplete calls it with OK after a successful rib
	/// purchase.
	/// </summary>
	public delegate void	msg_handler (MsgBoxId reply);
	public msg_handler		MsgHandler;

	/// <summary>
	/// Public so that NavigateBtnHandler can mark the open dialog as a rib offer. MessageBox clears
	/// it when the dialog closes.
	/// </summary>
	public bool				bMsgForBuyRib;
	/// <summary>
	/// Set when the gold-multiply offer is shown. On close, OK starts the payment and any other
	/// reply credits the plain gold.
	/// </summary>
	bool					bMsgForBuyGoldInc;

	void
	Start ()
	{
		float fWSize = (float)1280 / Screen.width;
		float fHSize = (float)720 / Screen.height;
		float fOrthoSize = (fHSize > fWSize) ? fHSize : fWSize;

		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = fOrthoSize;

		SStageInfo info = GameInfo.Singleton.LastPlayedStage;
		//
		// 최종 스테이지를 클리어 했으면 무한 모드를 활성화 시킨다.
		if (info.iStage == 3 && info.Status.bCleared && !GameInfo.Singleton.User.CanEnterInfinite) {
			// In this case the whole result display below is skipped.
			GameInfo.Singleton.ActivateGame ();
		}
		else {
			// 스테이지 모드에서는 다음 스테이지 버튼으로 설정
			if (GameInfo.Singleton.eGameMode == EGameMode.GM_Stage) {
				// With an even stage count, the middle and last stages get Retry. For example,
				// with 6 stages, stages 3 and 6 get Retry.
				bool bShowNextEven = (GameInfo.Singleton.Stages % 2 == 0)
					&& (info.iStage != (GameInfo.Singleton.Stages / 2))
					&& (info.iStage != GameInfo.Singleton.Stages);
				// With an odd count, only the last stage lacks Next. For example, with 5 stages,
				// only stage 5 gets Retry.
				bool bShowNextOdd = (GameInfo.Singleton.Stages % 2 == 1)
					&& (info.iStage < GameInfo.Singleton.Stages);

				// An uncleared stage always gets Retry, so a failed stage is replayed rather than
				// skipped.
				if (info.Status.bCleared && (bShowNextEven || bShowNextOdd)) {
					uiCamera.transform.GetChild (0)
						.FindChild ("UI_Panel")
						.FindChild ("BTN_Retry")
						.gameObject.GetComponent<NavigateBtnHandler> ()
										.NavigateTo = NavBtn.ToNext;
					uiCamera.transform.GetChild (0)
						.FindChild ("UI_Panel")
						.FindChild ("BTN_Retry")
						.FindChild ("UI_BGImage")
						.gameObject.GetComponent<UISprite> ().spriteName = "button_Next";
				}
				else {
					uiCamera.transform.GetChild (0)
						.FindChild ("UI_Panel")
						.FindChild ("BTN_Retry")
						.gameObject.GetComponent<NavigateBtnHandler> ()
										.NavigateTo = NavBtn.ToRetry;
					uiCamera.transform.GetChild (0)
						.FindChild ("UI_Panel")
						.FindChild ("BTN_Retry")
						.FindChild ("UI_BGImage")
						.gameObject.GetComponent<UISprite> ().spriteName = "button_Retry";
				}
			}

			//
			// 플레이어의 상태를 갱신한다.
			uiPlayerName.GetComponent<UILabel> ().text = GameInfo.Singleton.User.sName;
			uiPlayerLevel.GetComponent<UILabel> ().text = GameInfo.Singleton.User.Level.ToString ();

			//
			// 플레이어의 현재 스킨을 출력한다.
			SSkinInfo info_skin = GameInfo.Singleton.GetSkinInfo (GameInfo.Singleton.User.EquippedSkin.iIndex);
			uiCharacter.GetComponent<UISprite> ().atlas = GameInfo.Singleton.GetSkinAtlas (info_skin.sIcon);

			// A disabled slot shows a lock, an enabled empty slot shows the empty icon, and a
			// filled slot shows the item icon with its durability.
			for (int i = 0; i < 4; i++) {
				SkinSlot slot = GameInfo.Singleton.User.EquippedSkin.Slots [i];
				if (slot.bEnabled) {
					if (slot.Item != null) {
						uiItem [i].transform
							.FindChild ("0_P_UseItem_Object")
							.gameObject.GetComponent<UISprite> ().spriteName =
							GameInfo.Singleton.GetItemInfo (slot.Item.iIndex).sIcon;
						uiItem [i].transform.FindChild ("_P_ItemCount")
							.gameObject.GetComponent<UILabel> ().text = slot.Item.iDurability.ToString ();
					}
					else {
						uiItem [i].transform.FindChild ("0_P_UseItem_Object")
							.gameObject.GetComponent<UISprite> ().spriteName = "UI_Item_None";
						uiItem [i].transform.FindChild ("_P_ItemCount")
							.gameObject.GetComponent<UILabel> ().text = string.Empty;
					}
				}
				else {
					uiItem [i].transform.FindChild ("0_P_UseItem_Object")
						.gameObject.GetComponent<UISprite> ().spriteName = "UI_Item_Lock";
					uiItem [i].transform.FindChild ("_P_ItemCount")
						.gameObject.GetComponent<UILabel> ().text = string.Empty;
				}
			}

			//
			// 점수 정보를 표시한다.
			uiBestScore.GetComponent<UILabel> ().text =
				GameInfo.Singleton.User.iMaxScore.ToString ("N0");
			uiPlayScore.GetComponent<UILabel> ().text
				= info.Status.iScore.ToString ("N0");
			uiBestCombo.GetComponent<UILabel> ().text
				= info.Status.iMaxCombo.ToString ("N0");

			//
			// 획득한 금화를 표시한다.
			uiPlayerGold.GetComponent<UILabel> ().text
				= "+" + GameInfo.Singleton.GainedGold.ToString ("N0");

			//
			// 획득한 별을 표시한다.
			for (int i = 0; i < 3; i++) {
				// With iStarCount 2, indices 0 and 1 light up and index 2 stays off.
				if (i <= info.Status.iStarCount - 1)
					uiStar [i].GetComponent<UISprite> ().spriteName = "UI_Score_Star_On";
				else
					uiStar [i].GetComponent<UISprite> ().spriteName = "UI_Score_Star_Off";
			}

			//
			// 참조 초기화
			uiMsgPanel = uiCamera.transform.GetChild (0).FindChild ("Message_Panel").gameObject;
			uiPanel = uiCamera.transform.GetChild (0).FindChild ("UI_Panel").gameObject;

			//
			// 모험이면서 첫 게임이 아니거나 무한 모드이면 획득한 금화를 추가로 받을 수 있느냐는 창을 띄운다.
			if (GameInfo.Singleton.GainedGold > 0
				&& GameInfo.Singleton.User.CanEnterInfinite
				&& ((GameInfo.Singleton.eGameMode == EGameMode.GM_Stage
					&& !GameInfo.Singleton.FirstTried)
					|| GameInfo.Singleton.eGameMode == EGameMode.GM_Infinite)
				) {
				// The offer appears only when gold was earned, infinite mode is unlocked, and the
				// mode is infinite or the stage was not a first try. Otherwise the gold is
				// credited directly below.
				SSaleItem GoldIncPayment = GameInfo.Singleton.GetSaleItemInfo (4010001);	// 금화 추가 구입 품목

				// Marks the dialog so that closing it is routed to the gold-payment branch of
				// MessageBox.
				bMsgForBuyGoldInc = true;
				MessageBox (
					string.Format (
						GameInfo.StringTable [StringId.AskBuyGoldInc],
						GameInfo.Singleton.GainedGold, GoldIncPayment.iCash,
						GoldIncPayment.iProdCount
						),
					MsgBoxId.OK | MsgBoxId.Cancel
				);
			}
			else if (GameInfo.Singleton.GainedGold > 0) {
				// The gold is credited here only when no offer is shown. With the offer,
				// MessageBox or OnBuyGoldIncComplete credits it instead.
				GameInfo.Singleton.User.iGold += GameInfo.Singleton.GainedGold;
				GameInfo.Singleton.SavePlayerInfo ();
			}
		}
	}

	/// <summary>
	/// Builds a stage record from an infinite-mode record, field by field.
	/// </summary>
	SStageInfo
	CastToStageInfo (SInfiniteInfo Infinite)
	{
		return new SStageInfo () {
			iStage = Infinite.iStage,
			sName = Infinite.sName,
			iDoorCount = Infinite.iDoorCount,
			iMaxEvents = Infinite.iMaxEvents,
			fEventHoldTime = Infinite.fEventHoldTime,
			iNpcProb = Infinite.iNpcProb,
			sNpcInfo = Infinite.sNpcInfo,
			Status = Infinite.Status
		};
	}

	/// <summary>
	/// A non-null message fills in the panel and shows it with the given buttons. Null closes the
	/// panel, and id then carries the user's reply.
	/// </summary>
	public void
	MessageBox (string strMsg, MsgBoxId id = MsgBoxId.OK)
	{
		if (strMsg != null) {
			uiMsgPanel.transform.GetChild (0).gameObject.GetComponent<MsgBox> ().Id = id;
			uiMsgPanel.transform.GetChild (0)
				.FindChild ("Message_Label")
				.gameObject.GetComponent<UILabel> ().text = strMsg;

			uiMsgPanel.SetActive (true);
		}
		else {
			uiMsgPanel.SetActive (false);
			// OK starts the payment for whichever offer was open. Each flag is cleared first, so a
			// limit message shown afterwards does not run the purchase again when it closes.
			if (id == MsgBoxId.OK) {
				if (bMsgForBuyRib) {
					bMsgForBuyRib = false;	// Flag Off

					SSaleItem RubyPayment = GameInfo.Singleton.GetSaleItemInfo (4020001);
					// 지불 가능 점검
					PayLimit eLimit = GameInfo.Singleton.CheckPayLimit (RubyPayment.iCash);
					if (eLimit == PayLimit.Day)
						MessageBox (
							string.Format (GameInfo.StringTable [StringId.ExceedDayLimit],
								GameInfo.Singleton.PayLimitPerDay),
							MsgBoxId.OK);
					else if (eLimit == PayLimit.Month)
						MessageBox (
							string.Format (GameInfo.StringTable [StringId.ExceedMonthLimit],
								GameInfo.Singleton.PayLimitPerMonth),
							MsgBoxId.OK);
					else {
						// 연타 방지
						uiPanel.transform.FindChild ("BTN_Retry")
											.GetComponent<NavigateBtnHandler> ().Enabled = false;

						// 메시지 설정 후 지불 시작
						GameInfo.Singleton.SMSHandler = OnBuyRibComplete;
						// The retry button stays disabled until OnBuyRibComplete turns it back on.
						GameInfo.Singleton.SMS.TryPayment (RubyPayment, true, true);
					}
				}
				else if (bMsgForBuyGoldInc) {
					bMsgForBuyGoldInc = false;	// Flag Off

					SSaleItem GoldIncPayment = GameInfo.Singleton.GetSaleItemInfo (4010001);
					// 지불 가능 점검
					PayLimit eLimit = GameInfo.Singleton.CheckPayLimit (GoldIncPayment.iCash);
					if (eLimit == PayLimit.Day)
						MessageBox (
							string.Format (GameInfo.StringTable [StringId.ExceedDayLimit],
								GameInfo.Singleton.PayLimitPerDay),
							MsgBoxId.OK);
					else if (eLimit == PayLimit.Month)
						MessageBox (
							string.Format (GameInfo.StringTable [StringId.ExceedMonthLimit],
								GameInfo.Singleton.PayLimitPerMonth),
							MsgBoxId.OK);
					else {
						// 메시지 설정 후 지불 시작
						GameInfo.Singleton.SMSHandler = OnBuyGoldIncComplete;
						GameInfo.Singleton.SMS.TryPayment (GoldIncPayment, true, true);
					}
				}
			}
			else {
				// Declining the offer still credits the unmultiplied gold.
				if (bMsgForBuyGoldInc) {
					bMsgForBuyGoldInc = false;	// Flag Off

					// 획득한 금화 지급
					GameInfo.Singleton.User.iGold += GameInfo.Singleton.GainedGold;
					GameInfo.Singleton.SavePlayerInfo ();
				}
				else if (bMsgForBuyRib) {
					bMsgForBuyRib = false;	// Flag Off
				}
			}
		}
	}

	void
	OnBuyRibComplete (SMSReturn Return)
	{
		// The button is re-enabled before the result is checked, so it is usable again after any
		// payment result.
		uiPanel.transform.FindChild ("BTN_Retry")
							.GetComponent<NavigateBtnHandler> ().Enabled = true;

		if (Return.Result == SMSResult.Succeeded) {
			// A successful purchase adds 5 ribs here. The NavigateBtnHandler reply then spends one
			// of them.
			GameInfo.Singleton.User.iRib += 5;

			// 결과 처리는 핸들러로 위임한다.
			if (MsgHandler != null)
				MsgHandler (MsgBoxId.OK);
		}
	}

	void
	OnBuyGoldIncComplete (SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded) {
			SSaleItem GoldIncPayment = GameInfo.Singleton.GetSaleItemInfo (4010001);
			// The multiplied amount is the whole grant. For example, 120 gold with iProdCount 3
			// credits 360.
			int GainedFirst = GameInfo.Singleton.GainedGold * GoldIncPayment.iProdCount;
			
			// 구입한 배수만큼 금화 지급
			GameInfo.Singleton.User.iGold += GainedFirst;
			GameInfo.Singleton.SavePlayerInfo ();

			// 화면에 금화 획득량을 표시한다.
			uiPlayerGold.GetComponent<UILabel> ().text = "+" + GainedFirst.ToString ("N0");

			// 메시지 창 생성
			MessageBox (string.Format (GameInfo.StringTable [StringId.BuyGoldIncOk],
						GainedFirst), MsgBoxId.OK);
		}
	}

	/// <summary>
	/// On pause, hands the centre anchor to GameInfo's pause handling. The null checks skip this
	/// when the singleton or the camera is missing.
	/// </summary>
	void
	OnApplicationPause (bool pauseStatus)
	{
		//
		// 참조 점검
		if (GameInfo.Singleton == null || uiCamera == null)
			return;

		//
		// 일시 중지이면 창을 띄우고 일시중지한다.
		if (pauseStatus)
			GameInfo.Singleton.HandlePauseApplication
				(uiCamera.transform.FindChild ("Anchor_Center").gameObject);
	}
}
