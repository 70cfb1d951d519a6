/*
 * Drives the activation screen. Start fits the UI camera to a 1280x720 layout and points the
 * activation button's onActivate at OnActivate. OnActivate unlocks infinite mode and stage 3 at
 * once when the SMS layer reports "001" as activated. Otherwise it checks the daily and monthly
 * payment limits and starts an SMS payment, whose result arrives in OnActivateComplete. Limit
 * errors are shown through MessageBox, which hides the panel when given null.
 */
using UnityEngine;

public class ActiveSceneManager : MonoBehaviour
{
	public UIRoot		uiRoot;
	public Camera		uiCamera;
	GameObject			uiMsgPanel;

	bool				bAskActivate;

	void
	Start ()
	{
		float fWSize = (float)1280 / Screen.width;
		float fHSize = (float)720 / Screen.height;
		// The larger ratio is used so the whole 1280x720 layout fits. For example, a 1280x800
		// screen gives 1.0 and 0.9, so the size is 1.0.
		float fOrthoSize = (fHSize > fWSize) ? fHSize : fWSize;

		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = fOrthoSize;

		// 참조 초기화
		uiMsgPanel = uiCamera.transform.GetChild (0)
				.FindChild ("MessagePanel").gameObject;

		GameObject btn = uiCamera.transform.GetChild (0)
							.FindChild ("UI_Panel")
							.FindChild ("BTN_ActiveGame")
							.gameObject;
		btn.GetComponent<ActivateBtn> ().onActivate = OnActivate;
	}

	public void
	MessageBox (string strMsg, MsgBoxId id = MsgBoxId.OK)
	{
		// A null message hides the panel instead of showing it.
		if (strMsg != null) {
			uiMsgPanel.transform.GetChild (0).gameObject.GetComponent<MsgBox> ().Id = id;
			uiMsgPanel.transform.GetChild (0)
				.FindChild ("Message_Label")
				.gameObject.GetComponent<UILabel> ().text = strMsg;

			uiMsgPanel.SetActive (true);
		}
		else {
			uiMsgPanel.SetActive (false);
			if (bAskActivate && id == MsgBoxId.OK) {
				bAskActivate = false;
			}
		}
	}

	void
	OnActivate ()
	{
		// 장비가 등록되어 있는지 알아본다.
		if (GameInfo.Singleton.SMS.GetActivateFlag ("001")) {
			// The unlock is saved before the scene changes to SelectMode.
			GameInfo.Singleton.User.CanEnterInfinite = true;
			GameInfo.Singleton.EnableStage (3, true);
			GameInfo.Singleton.SavePlayerInfo ();

			Application.LoadLevel ("SelectMode");
		}
		else {
			//
			// 모험 모드 활성화에 필요한 정보를 구한다.
			SSaleItem Activate = GameInfo.Singleton.GetSaleItemInfo (3010001);

			// 지불 방식에 제한이 있는지 검사
			PayLimit eLimit = GameInfo.Singleton.CheckPayLimit (Activate.iCash);
			// The payment starts only when neither limit is hit. The callback is assigned before
			// TryPayment so that the result reaches OnActivateComplete.
			if (eLimit == PayLimit.Day)
				MessageBox (
					string.Format (GameInfo.StringTable [StringId.ExceedDayLimit],
						GameInfo.Singleton.PayLimitPerDay)
				);
			else if (eLimit == PayLimit.Month)
				MessageBox (
					string.Format (GameInfo.StringTable [StringId.ExceedMonthLimit],
						GameInfo.Singleton.PayLimitPerMonth)
				);
			else {
				// 콜백 메소드 지정
				GameInfo.Singleton.SMSHandler = OnActivateComplete;

				// SMS 지불 시도
				GameInfo.Singleton.SMS.TryPayment (Activate, true, false);
			}
		}
	}

	void
	OnActivateComplete (SMSReturn Return)
	{
		// Any other result does nothing here, and the player stays on this screen.
		if (Return.Result == SMSResult.Succeeded) {
			//
			// 지불이 정상 처리 되었으면 3스테이지를 활성화 시킨다.
			GameInfo.Singleton.User.CanEnterInfinite = true;
			GameInfo.Singleton.EnableStage (3, true);
			GameInfo.Singleton.SavePlayerInfo ();

			Application.LoadLevel ("SelectMode");
		}
	}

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
