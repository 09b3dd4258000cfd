/*
 * Moves the wandering blocks one cell per call and reports contact with the cube. initData wraps
 * each object in a MoveBlockBase. checkBlockMove then steps each block on the current floor, and
 * checkToMoveBlock tests whether any block occupies a cell the cube covers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 行走智能体。
/// </summary>
public class BlockMoveAi
{
    #region Member
    static BlockMoveAi _inc = new BlockMoveAi();
    private const int MOVE_DIS = 1;

    //运动方块的hash表。
    HashSet<MoveBlockBase> blockHs;
    List<Vector2> four_dir;
    #endregion


    #region property
    /// <summary>
    /// 单例。
    /// </summary>
    /// <value>The inc.</value>
    public static BlockMoveAi inc
    {
        get
        {
            return _inc;
        }
    }
    #endregion

    #region Public Method
    /// <summary>
    /// 初始化。
    /// </summary>
    /// <param name="objs">Objs.</param>
    public void initData(GameObject[] objs)
    {
        blockHs.Clear();
        foreach (GameObject o in objs)
        {
            blockHs.Add(new MoveBlockBase(o));
        }
    }
    /// <summary>
    /// 验证是否运动。
    /// true撞到，false没有撞到。
    /// </summary>
    /// <param name="lieHs">Lie hs.</param>
    public bool checkToMoveBlock(HashSet<Vector3> lieHs)
    {
        Vector3 pos;
        foreach (MoveBlockBase mb in blockHs)
        {
            // Block positions are compared at the block's floor height, not its own y, to match
            // the cube's cells.
            pos = mb.getBody().transform.position;
            pos.y = mb.getStayGroundY();
            if (lieHs.Contains(pos)) 
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取智能方块集合.
    /// </summary>
    /// <returns>The block hs.</returns>
    
    public HashSet<MoveBlockBase> getBlockHs()
    {
        return blockHs;
    }

    /// <summary>
    /// 验证智能方块下一步。
    /// </summary>
    /// <param name="lieHs">Lie hs.</param>
    public void checkBlockMove(HashSet<Vector3> lieHs)
    {
        if (blockHs.Count == 0) return;
        //方块的左右前后四个选项。
        int n = four_dir.Count;//四个方向.
		Vector2 dir, next;
        Vector3 go;
		int firIdx = 0;
		int i=0;
        foreach (MoveBlockBase mb in blockHs)
        {
            next = mb.getDir();
            if (mb.getStayGroundY() != SwitchManager.inc.getGroundPosY()) continue;

            // A block with no direction yet starts from index 0, which is right.
            firIdx = next != Vector2.zero ? four_dir.IndexOf(next) : 0;
            
            for (int k = 0; k < n; k++) 
            {
                //第一选项：当前朝向方向。
				//第二选项：左边方向。
				//第三选项：右边方向。
				//第四选项：后面方向。
				//循序尝试。
				i = (k+firIdx)%n;
                // Directions are tried in list order, starting at the current one: facing down
                // gives down, left, up, right. Vector2.y maps to z, so down means z - 1.
                dir = mb.getBodyPos() + four_dir[i];
                go = new Vector3(dir.x, mb.getStayGroundY(), dir.y);

                // 可经过则走。不许经过要撞击方块。
                if (GroundManager.instance.isGround(go) && GroundManager.instance.isGear(go))
                {
					if(lieHs.Contains(go))//不能踩在人的头上。
					{
                        // The first cell passing both checks decides: if the cube is there, the
                        // block stays this turn instead of trying another direction.
                        break;
					}
					mb.setDir(four_dir[i]);
                    // The move keeps the body's own height and takes 0.3 s; if no direction
                    // passes, the block stays put.
                    mb.getBody().transform.DOMove(new Vector3(go.x, mb.getBody().transform.position.y, go.z), 0.3f);
                    break;
                }
            }
        }
    }
    #endregion

    public BlockMoveAi()
    {
        blockHs = new HashSet<MoveBlockBase>();
		four_dir = new List<Vector2>();
        four_dir.Add(Vector2.right);
        four_dir.Add(Vector2.down);
        four_dir.Add(Vector2.left);
        four_dir.Add(Vector2.up);
    }
}
