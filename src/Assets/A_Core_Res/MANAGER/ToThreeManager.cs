/*
 * Toggles the cube between widths 2 and 3 when it stands upright on a marked cell. init replaces
 * the marked cell set with the caller's set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// 立方体由2变3。
/// </summary>
public class ToThreeManager 
{
    #region Member
    HashSet<Vector3> posHs = new HashSet<Vector3>();
    static ToThreeManager _inc = new ToThreeManager();
    #endregion

    #region Property
    public static ToThreeManager inc
    {
        get
        {
            return _inc;
        }
    }
    #endregion
    #region Public Method
    //初始化信息。
    public void init(HashSet<Vector3> hs)
    {
        posHs.Clear();

        posHs = hs;
    }

    //验证是否是转变位置。
    public void checkToThree(HashSet<Vector3> lieHs, RollCubeNew cube)
    {
        // Only a single-cell contact can trigger the change.
        if (lieHs.Count > 1) return;
        Vector3 pos = Vector3.zero;
        foreach (Vector3 p in lieHs)
        {
            pos = p;
        }

        // A width of 2 grows to 3 while the cube rises to y 1.8; any other width shrinks to 2 at y
        // 1.5. Both tweens take 0.5 s, and initCubeInfo runs only after the move tween finishes.
        if (posHs.Contains(pos))
        {
            cube.resetStatus();
            //正在执行3转2操作，或者2转三操作时strokeMng站位信息已经丢失。
            if (cube.transform.localScale.x == 2)
            {
                cube.transform.DOScaleX(3, 0.5f);
                cube.transform.DOMoveY(1.8f, 0.5f).OnComplete(cube.initCubeInfo);
            }
            else
            {
                cube.transform.DOScaleX(2, 0.5f);
                cube.transform.DOMoveY(1.5f, 0.5f).OnComplete(cube.initCubeInfo);
            }

        }
    }
    #endregion
}
