/*
 * Links jump pads in two-way pairs, runs an ordered pad sequence and records which floor the cube
 * is on. initJumpArea must run first: it sorts the pads by the numbers in their names, pairs
 * neighbors and shuffles the ordered pads. jumpCheck then maps the cube's single contact cell to a
 * landing point, and keeps its progress through the sequence in orderIdx between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SwitchManager
{
    #region Member
    static SwitchManager _inc = null;
    bool _isSecGround = false;
    #endregion

    #region Property
    public static SwitchManager inc
    {
        get
        {
            if (_inc == null) _inc = new SwitchManager();
            return _inc;
        }
    }

    public bool isSecGround
    {
        get
        {
            return _isSecGround;
        }
    }
    #endregion

    public SwitchManager()
    {

        
    }
    Dictionary<Vector3, Vector3> jumpUnitPosDic;
    Dictionary<Vector2, Vector2> jumpArea;
    HashSet<int> orderHs = new HashSet<int>();
    List<Vector3> orderPos = new List<Vector3>();
    const string ORDER_STRING = "order";
    const string ORDER_END = "end";
    Vector3 orderEndPos;
    public void initJumpArea(List<GameObject> posObjects)
    {
        if (jumpUnitPosDic == null) jumpUnitPosDic = new Dictionary<Vector3, Vector3>();
        else jumpUnitPosDic.Clear();

        orderHs.Clear();
        orderPos.Clear();

        // Sorting runs compare, which fills orderHs and orderEndPos; the pairing loop below
        // depends on both.
        posObjects.Sort(compare);

        int n = posObjects.Count;
        // Pairs the sorted objects 0-1, 2-3 and so on, so the count must be even.
        for (int i = 0; i < n; i += 2)
        {
            jumpUnitPosDic.Add(posObjects[i].transform.position, posObjects[i + 1].transform.position);
            jumpUnitPosDic.Add(posObjects[i + 1].transform.position, posObjects[i].transform.position);

            // An order pad joins orderPos when the number in its name equals its 1-based rank
            // after sorting.
            if (orderHs.Contains(i + 1)) orderPos.Add(posObjects[i].transform.position);
            if (orderHs.Contains(i + 2)) orderPos.Add(posObjects[i + 1].transform.position);

        }

        n = orderPos.Count;
        Vector3 temp = Vector3.zero;
        // Swaps two random entries n times; each index is Round(Random.value*(n-2))+1, so for n =
        // 5 it falls in 1..4 and index 0 never moves.
        for (int i = 0; i < n; i++)
        {
            //起始终点位置确定,不能改变位置.
            int aIdx = (int)(Mathf.Round(UnityEngine.Random.value * (n - 2))) + 1;
            int bIdx = (int)(Mathf.Round(UnityEngine.Random.value * (n - 2))) + 1;

            temp = orderPos[aIdx];
            orderPos[aIdx] = orderPos[bIdx];
            orderPos[bIdx] = temp;
        }
    }

    /// <summary>
    /// Parses a number from each name, either after removing "order" or "end", or else after
    /// dropping the first character. It never returns 0, so equal numbers count as greater.
    /// </summary>
    private int compare(GameObject a, GameObject b)
    {
        int intA = 0;
        int intB = 0;
        if (a.name.IndexOf(ORDER_STRING) > -1)
        {
            intA = int.Parse(a.name.Replace(ORDER_STRING, string.Empty));
            if (!orderHs.Contains(intA)) orderHs.Add(intA);

        }
        else if (a.name.IndexOf(ORDER_END) > -1)
        {
            intA = int.Parse(a.name.Replace(ORDER_END, string.Empty));
            orderEndPos = a.transform.position;
        }
        else
        {
            intA = int.Parse(a.name.Remove(0, 1));
        }

        if (b.name.IndexOf(ORDER_STRING) > -1)
        {
            intB = int.Parse(b.name.Replace(ORDER_STRING, string.Empty));
            if (!orderHs.Contains(intB)) orderHs.Add(intB);
        }
        else if (b.name.IndexOf(ORDER_END) > -1)
        {
            intB = int.Parse(b.name.Replace(ORDER_END, string.Empty));
            orderEndPos = b.transform.position;
        }
        else
        {
            intB = int.Parse(b.name.Remove(0, 1));
        }
        if (intA >= intB) return 1;
        else return -1;
    }

    /// <summary>
    /// Returns Vector3.zero if the cube covers more than one cell or is on no pad; otherwise
    /// returns the target cell raised 1.5 on y.
    /// </summary>
    public Vector3 jumpCheck(RollCubeNew cube, HashSet<Vector3> lieArea)
    {
        if (lieArea.Count > 1) return Vector3.zero;
        Vector3 retPos = Vector3.zero;
        Vector3 pos = Vector3.zero;
        foreach (Vector3 v in lieArea)
        {
            pos = v;
        }

        if (orderPos.Contains(pos))
        {
            // With orderPos A,B,C,D and orderIdx 0: stepping on B sets orderIdx to 2 and sends the
            // cube to C. Then on D, orderIdx 4 reaches the count, so it resets to 0 and sends the
            // cube to the end pad. On C at orderIdx 0, the cube goes back to A.
            Vector3 next = orderPos[orderIdx + 1];

            if (next == pos) orderIdx = orderIdx + 2;
            else orderIdx = 0;

            if (orderIdx >= orderPos.Count)
            {
                orderIdx = 0;
                retPos = orderEndPos;
            }
            else retPos = orderPos[orderIdx];
            GroundManager.instance.setPreLiePos(retPos);
            return new Vector3(retPos.x, retPos.y + 1.5f, retPos.z);
        }
        else if (jumpUnitPosDic.ContainsKey(pos))
        {
            retPos = jumpUnitPosDic[pos];
            GroundManager.instance.setPreLiePos(retPos);
            return new Vector3(retPos.x, retPos.y + 1.5f, retPos.z);
        }



        return retPos;
    }

    public float getGroundPosY()
    {
        if (_isSecGround) return GameDefine.SECOND_FLOOR_Y;
        else return GameDefine.FIRST_FLOOR_Y;
    }

    /// <summary>
    /// Uses exact float equality, so only SECOND_FLOOR_Y sets the flag and any other value clears
    /// it.
    /// </summary>
    public void setSecGround(float posY)
    {
        if (posY == GameDefine.SECOND_FLOOR_Y) _isSecGround = true;
        else _isSecGround = false;
    }

    int orderIdx = 0;
    public void resetOrderIdx()
    {
        orderIdx = 0;
    }

    public void resetSecGroundFlg()
    {
        _isSecGround = false;
    }
}
