/*
 * Fades ground tiles from opaque white to transparent in two ways. When the cube stands on the
 * start cell set by setShowFadePos, a sweep runs along x, and each tile starts later the further
 * right it is. checkRoundGround fades the rings of tiles around the cube when it touches a shine
 * tile. initShineGround must supply the tile set and the position-to-tile map first.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 地面闪烁。
/// </summary>
public class ShineManager
{
    #region Member
    static ShineManager _inc = null;
    HashSet<GameObject> shineObjHs = new HashSet<GameObject>();
    Dictionary<Vector3, GameObject> shinePosToObj = new Dictionary<Vector3, GameObject>();
    public const string FADE_STR = "showShineUnitTriger";
    int minX = 2;
    Vector3 fadeStartPos;
    bool isCanFade = true;
    /// <summary>
    /// Its scale tween serves only as a timer that re-enables the sweep.
    /// </summary>
    GameObject tweenObj = new GameObject();
    const float G_BLANK = 0.5f;
    const float F_TIME = 1f;
    #endregion

    #region Proerty
    public static ShineManager inc
    {
        get
        {
            if (_inc == null) _inc = new ShineManager();
            return _inc;
        }
    }
    #endregion

    #region Public Method
    public void initShineGround(HashSet<GameObject> objsHs, Dictionary<Vector3, GameObject> posHs)
    {
        shineObjHs.Clear();
        shineObjHs = objsHs;
        shinePosToObj = posHs;
    }

    public void setShowFadePos(Vector3 pos)
    {
        fadeStartPos = pos;
    }

    public void checkFadeToRight(RollCubeNew cube, HashSet<Vector3> lieArea)
    {
        if (lieArea.Count > 1) return;
        Vector3 pos = Vector3.zero;
        foreach (Vector3 v in lieArea)
        {
            pos = v;
        }

        if (pos == fadeStartPos)
        {
            doFadeToRight();   // 触发滑动
        }
    }
    #endregion

    #region Private Method
    void doFadeToRight()
    {
        // isCanFade blocks a new sweep until the timer tween below completes.
        if (!isCanFade) return;
        isCanFade = false;
        float t;
        float sh=0;
        foreach(GameObject unit in shineObjHs)
        {
            t = unit.transform.position.x - minX;
            if (sh < t) sh = t;
            // A zero-length scale tween acts as the delay: a tile at x = 5 starts fading after
            // (5-2)*0.5 = 1.5 s.
            unit.transform.DOScale(new Vector3(1, 0.2f, 1), 0).SetDelay(t * G_BLANK).OnComplete(()=>
                {
                    fadeFun(unit);
                });
        }
        //最后一个
        if (tweenObj == null) tweenObj = new GameObject();
        // sh is the largest x - minX, and the timer runs sh - minX seconds; with tiles up to x =
        // 6, sh is 4 and the sweep unlocks after 2 s.
        tweenObj.transform.DOScaleX(0, sh - minX).OnComplete(() =>
        {
            isCanFade = true;
        });
    }

    void fadeFun(GameObject unit, float time = F_TIME)
    {
        UtilUser.instance.setMaterialColor(unit.transform, new Color(1, 1, 1, 1));
        UtilUser.instance.doTweenMaterial(unit.transform, new Color(1, 1, 1, 0), time, 0);
    }

    public void checkRoundGround(HashSet<Vector3> lieArea)
    {
        float posY = SwitchManager.inc.getGroundPosY();
        bool isHave = true;
        // Rings are faded only when at least one contact cell is itself a shine tile.
        foreach(Vector3 pos in lieArea)
        {
            if (shinePosToObj.ContainsKey(pos)) 
            {
                isHave = false;
                break;
            }
        }

        if (isHave) return;

        int area = 0;
        Dictionary<int, HashSet<Vector3>> posDic = new Dictionary<int, HashSet<Vector3>>();
        // An upright cube, covering one cell, fades two rings; a lying cube fades one ring.
        if (lieArea.Count == 1)
        {
            area = 2;
        }
        else
        {
            area = 1;
        }

        HashSet<Vector3> posHs;
        // For a cube on (3,4) in x,z, ring 1 is (4,4),(2,4),(3,5),(3,3). Ring 2 adds
        // (5,4),(1,4),(3,6),(3,2) and, since 2/2 = 1, the diagonals (4,5),(2,3),(2,5),(4,3). For a
        // lying cube, each cell's ring 1 contains the other cell.
        foreach (Vector3 key in lieArea)
        {
            //层层向外。
            for (int i = area; i > 0; i--)
            {
                if (posDic.ContainsKey(i)) posHs = posDic[i];
                else
                {
                    posHs = new HashSet<Vector3>();
                    posDic.Add(i, posHs);
                }
                posHs.Add(new Vector3(key.x + i, key.y, key.z));
                posHs.Add(new Vector3(key.x - i, key.y, key.z));
                posHs.Add(new Vector3(key.x, key.y, key.z + i));
                posHs.Add(new Vector3(key.x, key.y, key.z - i));

                int x = i / 2;
                if (x != 0)
                {
                    posHs.Add(new Vector3(key.x + x, key.y, key.z + x));
                    posHs.Add(new Vector3(key.x - x, key.y, key.z - x));
                    posHs.Add(new Vector3(key.x - x, key.y, key.z + x));
                    posHs.Add(new Vector3(key.x + x, key.y, key.z - x));
                }
            }
        }
        GameObject unitObj;
        // Every found tile in each ring starts its 0.5 s fade at the same moment, so ring order
        // adds no delay.
        for (int i = 1; i <= area; i++)
        {
            posHs = posDic[i];
            foreach (Vector3 pos in posHs)
            {
                if (shinePosToObj.ContainsKey(pos))
                {
                    unitObj = shinePosToObj[pos];
                    fadeFun(unitObj, 0.5f);
                }
            }
        }
    }
    #endregion
}
