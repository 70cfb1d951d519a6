/*
 * Hides balloons as the NPC life indicator drops. Each frame, Update reads the life sprite's name.
 * For life levels 4 down to 1, it switches the matching balloon to its _Off sprite and deactivates
 * it 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Dancer_AnimHandler : MonoBehaviour
{
    //------------------------------------------------------
    public GameObject Balloon1;
    public GameObject Balloon2;
    public GameObject Balloon3;
    public GameObject Balloon4;
    public GameObject UI_NPC_Life;
    //------------------------------------------------------
    void Update()
    {
        string strLife = UI_NPC_Life.GetComponent<UISprite>().spriteName;
        // Only these exact sprite names trigger anything. On each frame that a name matches,
        // another ChangeSprite starts for the same balloon.
        if (strLife == "UI_NPC_Life_4")
        {
            StartCoroutine(ChangeSprite(Balloon1, "balloon1"));
        }
        if (strLife == "UI_NPC_Life_3")
        {
            StartCoroutine(ChangeSprite(Balloon2, "balloon2"));
        }
        if (strLife == "UI_NPC_Life_2")
        {
            StartCoroutine(ChangeSprite(Balloon3, "balloon3"));
        }
        if (strLife == "UI_NPC_Life_1")
        {
            StartCoroutine(ChangeSprite(Balloon4, "balloon4"));
        }
    }
    //------------------------------------------------------
    IEnumerator ChangeSprite(GameObject oBalloon, string sBalloonName)
    {
        oBalloon.GetComponent<UISprite>().spriteName = sBalloonName + "_Off";
        yield return new WaitForSeconds(0.1f);

        oBalloon.active = false;
    }
}
