/*
 * Steps through the tutorial pages. Each click reads the page counter kept on TutorialManager,
 * moves it one step forward or back, and redraws the page. Page 0 shows only the title image.
 * Pages 1 to 15 show sprite Tutorial_N at a per-page scale, and some of them also toggle the Back
 * or Next button or switch the label sprite. The clamped counter is written back, so the next
 * click continues from it.
 */
using UnityEngine;

public class PageButtonHandler : MonoBehaviour
{
	public GameObject TutorialGM;

	public GameObject Tutorial_IMG;
	public GameObject Tutorial_Title_IMG;
	public GameObject Tutorial_Label_IMG;

	public GameObject Btn_Next;
	public GameObject Btn_Back;

	public AudioClip acClick;

	/// <summary>
	/// True for the Next button and false for Back, so one component serves both buttons.
	/// </summary>
	public bool isNext;

	void
	OnClick ()
	{
		// 사운드 재생
		if (GameInfo.Singleton.Option.bEnableSoundEffect)
			AudioSource.PlayClipAtPoint (acClick, Vector3.zero);

		int PageCount = TutorialGM.GetComponent<TutorialManager> ().PageCount;

		if (isNext)
			PageCount++;
		else
			PageCount--;

		// The counter clamps at 0 and Back is hidden, since there is no earlier page.
		if (PageCount <= 0) {
			PageCount = 0;
			Btn_Back.active = false;
			Tutorial_IMG.active = false;
			Tutorial_Label_IMG.active = false;
			Tutorial_Title_IMG.active = true;
		}
		else if (PageCount == 1) {
			Btn_Back.active = true;

			Tutorial_IMG.active = true;
			Tutorial_Label_IMG.active = true;
			Tutorial_Title_IMG.active = false;
			Tutorial_Label_IMG.GetComponent<UISprite> ().spriteName = "UI_Game_Info";
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			// The local scale sizes the sprite to match each page's image.
			Tutorial_IMG.transform.localScale = new Vector3 (616f, 453f, 1f);
		}
		else if (PageCount == 2) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (807f, 386f, 1f);
		}
		else if (PageCount == 3) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (853f, 452f, 1f);
		}
		else if (PageCount == 4) {
			// Pages 1 and 4 set UI_Game_Info, and pages 5 and 14 set UI_Piggy_Info. Stepping back
			// from 5 to 4 therefore restores the right label, and pages 6 to 13 keep whichever
			// label was last set.
			Tutorial_Label_IMG.GetComponent<UISprite> ().spriteName = "UI_Game_Info";
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (580f, 342f, 1f);
		}
		else if (PageCount == 5) {
			Tutorial_Label_IMG.GetComponent<UISprite> ().spriteName = "UI_Piggy_Info";
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (825f, 231f, 1f);
		}
		else if (PageCount == 6) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (822f, 229f, 1f);
		}
		else if (PageCount == 7) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (943f, 214f, 1f);
		}
		else if (PageCount == 8) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (862f, 223f, 1f);
		}
		else if (PageCount == 9) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (883f, 236f, 1f);
		}
		else if (PageCount == 10) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (838f, 309f, 1f);
		}
		else if (PageCount == 11) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (830f, 238f, 1f);
		}
		else if (PageCount == 12) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (1060f, 313f, 1f);
		}
		else if (PageCount == 13) {
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (936f, 318f, 1f);
		}
		else if (PageCount == 14) {
			// Page 14 can be reached from 15, so it turns Next and the label back on after page 15
			// hid them.
			Btn_Next.active = true;
			Tutorial_Label_IMG.active = true;
			Tutorial_Label_IMG.GetComponent<UISprite> ().spriteName = "UI_Piggy_Info";
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (1160f, 369f, 1f);
		}
		else if (PageCount >= 15) {
			// The counter clamps at the last page and Next is hidden. For example, Next on page 15
			// gives 16, which is clamped back to 15.
			PageCount = 15;
			Btn_Next.active = false;
			Tutorial_Label_IMG.active = false;
			Tutorial_IMG.GetComponent<UISprite> ().spriteName = "Tutorial_" + PageCount.ToString ();
			Tutorial_IMG.transform.localScale = new Vector3 (339f, 118f, 1f);
		}

		// PageCount is a local copy of the int, so the new page must be stored back for the next
		// click.
		TutorialGM.GetComponent<TutorialManager> ().PageCount = PageCount;
		animation.Play ("ANI_Pressed");
	}
}
