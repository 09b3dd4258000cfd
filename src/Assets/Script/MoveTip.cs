/*
 * Holds the cube's move-tip object and hides it when asked.
 */
using UnityEngine;

//方块的移动提示
public class MoveTip : MonoBehaviour {
    public GameObject tipObj;

    //大关结束时隐藏提示
    public void setTipActiveFalse() {
        tipObj.SetActive(false);
    }
}
