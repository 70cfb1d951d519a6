/*
 * Sets this object's UISprite to the idle skin frame numbered iSpriteNumber, e.g. 3 gives
 * "Skin_Idle_3".
 */
using UnityEngine;

public class CharacterAnimHandler : MonoBehaviour {
    private void ChangeSprite(int iSpriteNumber) {
        GetComponent<UISprite>().spriteName = "Skin_Idle_" + iSpriteNumber;
    }
}
