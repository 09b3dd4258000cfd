/*
 * Wraps a moving block's object together with its facing direction and the floor it stays on. The
 * direction is zero until BlockMoveAi sets it.
 */
using UnityEngine;


public class MoveBlockBase
{
    #region Member
    private GameObject body;
    private Vector2 dir;
    private float gy;
    #endregion

    #region Public Method
    public MoveBlockBase(GameObject obj)
    {
        body = obj;
        // Only a y exactly equal to MOVE_BLOCK_FY maps to the first floor; any other height counts
        // as the second floor.
        if (body.transform.position.y == GameDefine.MOVE_BLOCK_FY) gy = GameDefine.FIRST_FLOOR_Y;
        else gy = GameDefine.SECOND_FLOOR_Y;
        dir = Vector2.zero;
    }
    public GameObject getBody()
    {
        return body;
    }

    public Vector2 getBodyPos()
    {
        return new Vector2(body.transform.position.x, body.transform.position.z);
    }

    public Vector2 getDir()
    {
        return dir;
    }

    public void setDir(Vector3 _dir)
    {
        dir = _dir;
    }

    public float getStayGroundY()
    {
        return gy;
    }
    #endregion
}
