/*
 * Fades the goal arrow's material to fully transparent white over half a second.
 */
using UnityEngine;

//终点箭头
public class Arrow : MonoBehaviour {

    //到达终点时淡出
    public void fadeOut() {
        UtilUser.instance.doTweenMaterial(transform, new Color(1, 1, 1, 0), 0.5f);
    }
}
