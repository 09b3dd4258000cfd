/*
 * Moves a box-shaped block across a grid by rolling it a quarter turn per key press, advancing the
 * roll a little on each physics step. When a roll starts, setFromTo calls setMoveDis. setMoveDis
 * uses raycasts to measure the block and place a pivot (standTs with child standChild) on the
 * tipping edge. It then calls checkLieArea, which lists the grid cells the block will cover and
 * gets the landing result from GroundManager. On every step the pivot turns by the same fraction
 * as the block, and the block's position is copied from the child. When the roll completes, jump
 * checks and the stored result decide what happens: a jump, a fall, a hole, the goal, or freezing
 * in place.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class RollCubeNew : MonoBehaviour {
    public const byte TYPE_WS = 0;
    public const byte TYPE_AD = 2;
    private GameObject cameraObj;
    private Rigidbody rig;
    private Collider col;
    //始末方向
    private Quaternion fromA;
    private Quaternion toA;
    /// <summary>
    /// Roll progress, 0 when idle. Worked example: countAdd 0.06 makes maxLerpVal 1.06, so progress
    /// runs 0.06, 0.12 … about 1.02, where Quaternion.Lerp already clamps to the full quarter turn.
    /// It then reaches 1.06, and the step after that runs the end-of-roll checks.
    /// </summary>
    private float curCount;
    private Transform ts;
    /// <summary>
    /// Direction of the roll in progress, or None when idle. While it is set, FixedUpdate keeps
    /// taking that branch without the key being held.
    /// </summary>
    private KeyCode curKeyCode;
    /// <summary>
    /// Block x and z recorded at the start of a roll. A W/S roll keeps x fixed and an A/D roll
    /// keeps z fixed, while the pivot supplies the other two coordinates.
    /// </summary>
    private float disX;
    private float disZ;
    private LayerMask objLayer;
    private float maxLerpVal;
    private float rayDis;
    private Transform standTs;
    private Transform standChild;
    private Quaternion standObjToAng;
    /// <summary>
    /// Set the first time the body is found sleeping. After that, FixedUpdate keeps running even
    /// while the body is awake during a roll. Clearing it makes input wait until the body sleeps
    /// again.
    /// </summary>
    private bool isFirstSleep;
    private float groundArea;
    /// <summary>
    /// Block sizes along x, y and z, each passed through holdOne with 10. getOtherVal picks the
    /// remaining dimension from this array.
    /// </summary>
    private float[] xyzArr;
    private float[] posLine;
    /// <summary>
    /// Cells the block will cover after the current roll. checkLieArea rebuilds it, and it is
    /// handed to the other managers.
    /// </summary>
    private HashSet<Vector3> lieAreaHS;
    private bool isFalldown;
    /// <summary>
    /// Outcome from the last checkLieArea call, read again when the roll completes.
    /// </summary>
    private byte resultStatus;
    private Vector3 fallDownAxis;
    private bool setRotate;
    private HashSet<GameObject> testPosList;
    private GameObject posTestObj;
    /// <summary>
    /// When true, checkLieArea spawns the mapSign prefab at each listed cell and destroys the
    /// previous markers.
    /// </summary>
    private bool isTestPos = false;
    private Quaternion initQuater;
    private float countAdd = 0.06f;
    private bool isCanControl = true;
    private float fallDownSpeed = -5;
    /// <summary>
    /// Multiplier for the torque applied around fallDownAxis when the block drops.
    /// </summary>
    private float fallDownAngle = 300;
    //音效
    private CameraFollow followObj;
    private AudioSource adSource;
    /// <summary>
    /// Starts false, so no clip plays until setAduio(true) is called.
    /// </summary>
    private bool isCanPlayAudio = false;
    private AudioClip groundClip;
    private AudioClip goalClip;
    private AudioClip blockClip;
    private AudioClip failClip;

    void Start () {
        GameDefine.changeGameStart(false);
        adSource = GetComponent<AudioSource>();
        groundClip = (AudioClip)Resources.Load("music/roll", typeof(AudioClip));
        goalClip = (AudioClip)Resources.Load("music/pass", typeof(AudioClip));
        blockClip = (AudioClip)Resources.Load("music/stop", typeof(AudioClip));
        failClip = (AudioClip)Resources.Load("music/failSound", typeof(AudioClip));
        cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
        if (cameraObj.GetComponent<CameraFollow>() != null) {
            followObj = cameraObj.GetComponent<CameraFollow>();
        }
        initQuater = transform.rotation;
        rig = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();
        ts = GetComponent<Transform>();
        // Needs col, which is assigned just above.
        initCubeInfo();
        objLayer = LayerMask.GetMask("objLayer");
        maxLerpVal = 1 + countAdd;
        // The single pivot instance that setMoveDis repositions before every roll.
        standTs = Instantiate((GameObject)Resources.Load("prefab/standObj")).transform;
        standChild = standTs.Find("standChild");
        lieAreaHS = new HashSet<Vector3>();
        testPosList = new HashSet<GameObject>();
        posTestObj = (GameObject)Resources.Load("prefab/mapSign");
        fallDownAxis = new Vector3();
        // Called without an argument, so it keeps the placed position and only resets rotation,
        // motion and flags.
        initPos();
    }

    public void initCubeInfo() {
        //cube平面
        rayDis = Mathf.Max(col.bounds.size.x, col.bounds.size.y);
        rayDis = Mathf.Max(rayDis, col.bounds.size.z);
        //xyz高
        xyzArr = new float[3] { 
            UtilUser.instance.holdOne(col.bounds.size.x, 10), 
            UtilUser.instance.holdOne(col.bounds.size.y, 10), 
            UtilUser.instance.holdOne(col.bounds.size.z, 10) };
    }

    /// <summary>
    /// Input is gated in order: wait for GroundManager to finish the map, then for the body to
    /// sleep once, then for control to be enabled. A new direction is accepted only when no roll is
    /// active. An active roll continues in its own branch until setFromTo returns false. y always
    /// comes from the pivot child.
    /// </summary>
    void FixedUpdate() {
        if (!GroundManager.instance.isFinMapStart) {
            return;
        }
        if(!(rig.IsSleeping() || isFirstSleep)) {
            return;
        }
        if (!isFirstSleep) {
            isFirstSleep = true;
        }
        if (!isCanControl) {
            return;
        }
        if ((UtilUser.instance.getInputW() && curKeyCode == KeyCode.None) 
            || isCurKeyCode(KeyCode.W)) {//按w(上)
            if (setFromTo(GameDefine.TYPE_W)) {
                ts.rotation = Quaternion.Lerp(fromA, toA, curCount);
                posLine = getMovePosInfo();
                ts.position = new Vector3(disX, posLine[1], posLine[0]);
            }
        } else if ((UtilUser.instance.getInputS() && curKeyCode == KeyCode.None) 
                || isCurKeyCode(KeyCode.S)) {//按s(下)
            if (setFromTo(GameDefine.TYPE_S)) {
                ts.rotation = Quaternion.Lerp(fromA, toA, curCount);
                posLine = getMovePosInfo();
                ts.position = new Vector3(disX, posLine[1], posLine[0]);
            }
        } else if ((UtilUser.instance.getInputA() && curKeyCode == KeyCode.None) 
                || isCurKeyCode(KeyCode.A)) {//按a(左)
            if (setFromTo(GameDefine.TYPE_A)) {
                ts.rotation = Quaternion.Lerp(fromA, toA, curCount);
                posLine = getMovePosInfo();
                ts.position = new Vector3(posLine[0], posLine[1], disZ);
            }
        } else if ((UtilUser.instance.getInputD() && curKeyCode == KeyCode.None) 
                || isCurKeyCode(KeyCode.D)) {//按d(右)
            if (setFromTo(GameDefine.TYPE_D)) {
                ts.rotation = Quaternion.Lerp(fromA, toA, curCount);
                posLine = getMovePosInfo();
                ts.position = new Vector3(posLine[0], posLine[1], disZ);
            }
        }
    }

    /// <summary>
    /// Called once per physics step of a roll; returns whether the caller should apply the
    /// interpolated pose. At progress 0 it records the start pose, frees the body from gravity and
    /// constraints, measures the landing, and (unless the move is blocked) sets the 90-degree
    /// target. Later steps advance progress. The final step applies the landing result and returns
    /// to idle.
    /// </summary>
    private bool setFromTo(byte type) {
        if (curCount == 0) { 
            fromA = ts.rotation;
            disX = ts.position.x;
            disZ = ts.position.z;
            rig.useGravity = false;
            rig.constraints = RigidbodyConstraints.None;
            float degrees = 90;
            switch (type) {
                case GameDefine.TYPE_W:
                    curKeyCode = KeyCode.W;
                    break;
                case GameDefine.TYPE_S:
                    curKeyCode = KeyCode.S;
                    break;
                case GameDefine.TYPE_A:
                    curKeyCode = KeyCode.A;
                    break;
                case GameDefine.TYPE_D:
                    curKeyCode = KeyCode.D;
                    break;
            }
            setMoveDis(curKeyCode);
            // Progress stays at 0 and the direction is cleared, so FixedUpdate skips the pose
            // update and a new direction can be chosen on the next step.
            if(resultStatus == GameDefine.BLOCK) {
                UtilUser.instance.isInInterval("playBlockCilp", 1f);
                curKeyCode = KeyCode.None;
                return false;
            }
            switch (type) {
                case GameDefine.TYPE_W:
                    // The turn is multiplied on the left, so it is about a world axis: W is +90°
                    // about x, S is −90°, A is +90° about z, D is −90°. standObjToAng is that turn
                    // on its own, applied to the pivot.
                    toA = Quaternion.AngleAxis(degrees, Vector3.right) * fromA;
                    standObjToAng = Quaternion.AngleAxis(degrees, Vector3.right);
                    break;
                case GameDefine.TYPE_S:
                    toA = Quaternion.AngleAxis(-degrees, Vector3.right) * fromA;
                    standObjToAng = Quaternion.AngleAxis(-degrees, Vector3.right);
                    break;
                case GameDefine.TYPE_A:
                    toA = Quaternion.AngleAxis(degrees, Vector3.forward) * fromA;
                    standObjToAng = Quaternion.AngleAxis(degrees, Vector3.forward);
                    break;
                case GameDefine.TYPE_D:
                    toA = Quaternion.AngleAxis(-degrees, Vector3.forward) * fromA;
                    standObjToAng = Quaternion.AngleAxis(-degrees, Vector3.forward);
                    break;
                default:
                    break;
            }
            curCount = Mathf.Clamp(curCount + countAdd, 0, maxLerpVal);
            BlockMoveAi.inc.checkBlockMove(lieAreaHS);
        } else {
            // End of roll. A jump target from SwitchManager takes precedence; otherwise the stored
            // resultStatus chooses the outcome.
            if (curCount >= maxLerpVal) {
                //check cur pos and move following
                Vector3 toPos = SwitchManager.inc.jumpCheck(this, lieAreaHS);
                ShineManager.inc.checkFadeToRight(this, lieAreaHS);
                ShineManager.inc.checkRoundGround(lieAreaHS);
                GearManager.inc.checkGear(lieAreaHS);
                // A zero vector means no jump, so a jump target at exactly the origin is treated
                // as no jump. For a jump, control is locked and the body falls with only y free.
                // It is squashed to x scale 0.1, moved half a unit above the target, then
                // stretched back to x scale 2. Control returns when that second tween ends.
                if (toPos != Vector3.zero) {
                    rig.velocity = Vector3.zero;
                    rig.angularVelocity = Vector3.zero;
                    isFirstSleep = false;
                    isCanControl = false;
                    rig.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                    rig.useGravity = true;
                    ts.DOScale(new Vector3(0.1f, 1, 1), 0.3f).OnComplete(() => {
                        transform.position = (toPos + Vector3.up * 0.5f);
                        ts.DOScale(new Vector3(2, 1, 1), 0.3f).OnComplete(() => {
                            isFirstSleep = false;
                            isCanControl = true;
                        });
                    });
                    playAduio(groundClip);
                    checkCameraFollow(toPos);
                } else if(resultStatus == GameDefine.FALL_DOWN) {
                    playAduio(failClip);
                    //调整准备开始位置
                    SwitchManager.inc.resetOrderIdx();
                    // Frees the body and spins it around fallDownAxis, which lieMapArea filled in.
                    // Control stays off until initPos runs, for example from Update once y drops
                    // below -23.
                    rig.constraints = RigidbodyConstraints.None;
                    rig.AddTorque(fallDownAxis * fallDownAngle);
                    isCanControl = false; 
                    rig.useGravity = true;
                } else if(resultStatus == GameDefine.FALL_DOWN_BOUND) {
                    playAduio(failClip);
                    rig.constraints = RigidbodyConstraints.None;
                    rig.AddTorque(fallDownAxis * fallDownAngle);
                    isCanControl = false;
                    rig.useGravity = true;
                } else if (resultStatus == GameDefine.HOLE) {
                    // The body drops with x, z and rotation locked. The collider becomes a trigger
                    // for 0.8 s, and then setIsTriggerFalse restores normal collisions; a later
                    // resetUnit hit is handled in OnCollisionEnter.
                    resetStatus();
                    col.isTrigger = true;
                    Invoke("setIsTriggerFalse", 0.8f);
                } else if (resultStatus == GameDefine.PASS) {
                    rig.useGravity = true;
                    isCanControl = false;
                    GroundManager.instance.endMap();
                    playAduio(goalClip);
                } else {
                    // A plain landing freezes the body completely until the next roll clears the
                    // constraints.
                    rig.constraints = RigidbodyConstraints.FreezeAll;
                    playAduio(groundClip);
                }
                // Returns to idle after every outcome. The step count and ToThreeManager run for
                // each completed roll, including falls and goals.
                curCount = 0;
                curKeyCode = KeyCode.None;
                GameDefine.addRoleStep();
                ToThreeManager.inc.checkToThree(lieAreaHS, this);
                return false;
            }
            curCount = Mathf.Clamp(curCount + countAdd, 0, maxLerpVal);
        }
        return true;
    }

    private bool isCurKeyCode(KeyCode code) {
        return curKeyCode == code;
    }

    private void setMoveDis(KeyCode code) {
        //设置移动距离
        RaycastHit hitInfo;
        // If the downward ray hits nothing, posPoint stays at the origin and all heights below are
        // derived from that.
        Vector3 posPoint = new Vector3(0, 0, 0);
        Vector3 rayPoint;
        float gHight = 0;
        float length = 0;
        float bound = 0;
        //find min posPoint from ground
        if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + rayDis, transform.position.z), Vector3.down, out hitInfo, rayDis, objLayer)) {
            posPoint = hitInfo.point;
        }
        // bHight is twice the gap between the downward hit and the block centre. Example: a hit
        // 0.5 above the centre gives bHight 1, childY 0.5, and standY = hit y − 1, which is the
        // bottom plane.
        float bHight = (posPoint.y - transform.position.y) * 2;
        float childY = UtilUser.instance.holdOne(bHight / 2, 10);
        float standY = UtilUser.instance.holdOne(posPoint.y - bHight, 10);
        if (code == KeyCode.W) {
            // The ray starts rayDis ahead in the roll direction and points back, so it meets the
            // leading face. gHight is that face's distance from the centre along the roll axis,
            // and the remaining size comes from getOtherVal.
            if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z + rayDis), Vector3.back, out hitInfo, rayDis, objLayer)) {
                rayPoint = hitInfo.point;
                gHight = Mathf.Abs(rayPoint.z - posPoint.z);
                length = getOtherVal(bHight, gHight * 2);
                isFalldown = checkLieArea(GameDefine.TYPE_W, bHight, length, gHight);
                // The pivot sits on the bottom leading edge. The child is offset back by gHight
                // and up by childY, which places it at the block centre while the pivot is
                // unrotated.
                standTs.position = new Vector3(rayPoint.x, standY, rayPoint.z);
                standChild.localPosition = new Vector3(rayPoint.x, childY, -gHight);
                rayPoint.z = UtilUser.instance.holdOne(rayPoint.z, 10);
                // For a fall, if the leading face lies beyond the map edge from mapBounds, the
                // pivot moves back to that edge and the child shifts by the same overshoot.
                // Example: face at z 5, bound 4 gives pivot z 4 and child z offset −gHight + 1.
                if (isFalldown) {
                    bound = GroundManager.instance.mapBounds(GameDefine.TYPE_W);
                    if(bound < rayPoint.z) {
                        standTs.position = new Vector3(rayPoint.x, standY, bound);
                        standChild.localPosition = new Vector3(0, childY, -gHight + (rayPoint.z - bound));
                    }
                }
            }
        } else if (code == KeyCode.S) {
            if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z - rayDis), Vector3.forward, out hitInfo, rayDis, objLayer)) {
                rayPoint = hitInfo.point;
                gHight = Mathf.Abs(rayPoint.z - posPoint.z);
                length = getOtherVal(bHight, gHight * 2);
                isFalldown = checkLieArea(GameDefine.TYPE_S, bHight, length, gHight);
                standTs.position = new Vector3(rayPoint.x, standY, rayPoint.z);
                standChild.localPosition = new Vector3(rayPoint.x, childY, gHight);
                rayPoint.z = UtilUser.instance.holdOne(rayPoint.z, 10);
                // Mirror of the W case: the clamp applies when the bound lies beyond the face in
                // the negative z direction.
                if (isFalldown) {
                    bound = GroundManager.instance.mapBounds(GameDefine.TYPE_S);
                    if (bound > rayPoint.z) {
                        standTs.position = new Vector3(rayPoint.x, standY, bound);
                        standChild.localPosition = new Vector3(0, childY, gHight - (bound - rayPoint.z));
                    }
                }
            }
        } else if (code == KeyCode.A) {
            if (Physics.Raycast(new Vector3(transform.position.x - rayDis, transform.position.y, transform.position.z), Vector3.right, out hitInfo, rayDis, objLayer)) {
                rayPoint = hitInfo.point;
                gHight = Mathf.Abs(rayPoint.x - posPoint.x);
                length = getOtherVal(bHight, gHight * 2);
                isFalldown = checkLieArea(GameDefine.TYPE_A, bHight, length, gHight);
                standTs.position = new Vector3(rayPoint.x, standY, rayPoint.z);
                standChild.localPosition = new Vector3(gHight, childY, 0);
                rayPoint.x = UtilUser.instance.holdOne(rayPoint.x, 10);
                // Same clamp along x. A moves toward negative x, so it applies when the bound is
                // greater than the face; D mirrors this.
                if (isFalldown) {
                    bound = GroundManager.instance.mapBounds(GameDefine.TYPE_A);
                    if(bound > rayPoint.x) {
                        standTs.position = new Vector3(UtilUser.instance.holdOne(bound, 10), standY, rayPoint.z);
                        standChild.localPosition = new Vector3(gHight - (bound - rayPoint.x), childY, 0);
                    }
                }
            }
        } else if (code == KeyCode.D) {
            if (Physics.Raycast(new Vector3(transform.position.x + rayDis, transform.position.y, transform.position.z), Vector3.left, out hitInfo, rayDis, objLayer)) {
                rayPoint = hitInfo.point;
                gHight = Mathf.Abs(rayPoint.x - posPoint.x);
                length = getOtherVal(bHight, gHight * 2);
                isFalldown = checkLieArea(GameDefine.TYPE_D, bHight, length, gHight);
                standTs.position = new Vector3(rayPoint.x, standY, rayPoint.z);
                standChild.localPosition = new Vector3(-gHight, childY, 0);
                rayPoint.x = UtilUser.instance.holdOne(rayPoint.x, 10);
                if (isFalldown) {
                    bound = GroundManager.instance.mapBounds(GameDefine.TYPE_D);
                    if (bound < rayPoint.x) {
                        standTs.position = new Vector3(bound, standY, rayPoint.z);
                        standChild.localPosition = new Vector3(-gHight + (rayPoint.x - bound), childY, 0);
                    }
                }
            }
        }
        // Height times the remaining dimension, passed through holdOne with 10.
        groundArea = UtilUser.instance.holdOne(bHight * length, 10);
    }

    //the val neither lie1 nor lie2
    private float getOtherVal(float vx, float vy) {
        vx = UtilUser.instance.holdOne(vx, 10);
        vy = UtilUser.instance.holdOne(vy, 10);
        int i = xyzArr.Length - 1;
        for (int j = 0; j < i; j++) {
            if(vx != xyzArr[j]) {
                if(vy != xyzArr[j]) {
                    return xyzArr[j];
                }
            }
        }
        return xyzArr[i];
    }

    /// <summary>
    /// Rebuilds lieAreaHS with one cell centre per unit of the footprint after the roll, then
    /// classifies it. posY holds the z coordinate. Sizes are rounded to whole cells: the footprint
    /// is length cells across the roll and hight cells along it, because the current height becomes
    /// the length on the ground. Every cell takes its y from SwitchManager.getGroundPosY.
    /// </summary>
    private bool checkLieArea(byte dir, float hight, float length, float farawayVal) {
        hight = Mathf.Round(hight);
        length = Mathf.Round(length);
        float posY = transform.position.z;
        float posX = transform.position.x;
        lieAreaHS.Clear();
        float checkPosAxis = 0;
        // Passed to lieMapArea together with checkPosAxis, the centre coordinate perpendicular to
        // the roll.
        byte checkFallDownType = TYPE_WS;//0->x & y, else->x & z
        if(isTestPos) {
            foreach (var pos in testPosList) {
                Destroy(pos);
            }
            testPosList.Clear();
        }
        float yPos = SwitchManager.inc.getGroundPosY();
        switch (dir) {
            case GameDefine.TYPE_W:
                checkPosAxis = transform.position.x;
                // Worked example for W: a 1×2×1 upright block at x 0, z 0 has hight 2, length 1
                // and farawayVal 0.5. posY becomes 0 and posX becomes 0, giving cells at z 1 and z
                // 2.
                posY = posY + farawayVal - 0.5f;
                posX = posX - length / 2 + 0.5f;
                posY = UtilUser.instance.holdOne(posY, 10);
                posX = UtilUser.instance.holdOne(posX, 10);
                for (int i = 0; i < length; i++) {
                    for (int j = 1; j <= hight; j++) {
                        lieAreaHS.Add(new Vector3(posX + i, yPos, posY + j));
                    }
                }
                break;
            case GameDefine.TYPE_S:
                checkPosAxis = transform.position.x;
                posY = posY - farawayVal + 0.5f;
                posX = posX - length / 2 + 0.5f;
                posY = UtilUser.instance.holdOne(posY, 10);
                posX = UtilUser.instance.holdOne(posX, 10);
                for (int i = 0; i < length; i++) {
                    for (int j = 1; j <= hight; j++) {
                        lieAreaHS.Add(new Vector3(posX + i, yPos, posY - j));
                    }
                }
                break;
            case GameDefine.TYPE_A:
                checkFallDownType = TYPE_AD;
                checkPosAxis = transform.position.z;
                posX = posX - farawayVal + 0.5f;
                posY = posY + length / 2 - 0.5f;
                posY = UtilUser.instance.holdOne(posY, 10);
                posX = UtilUser.instance.holdOne(posX, 10);
                for (int i = 1; i <= hight; i++) {
                    for (int j = 0; j < length; j++) {
                        lieAreaHS.Add(new Vector3(posX - i, yPos, posY - j));
                    }
                }
                break;
            case GameDefine.TYPE_D:
                checkFallDownType = TYPE_AD;
                checkPosAxis = transform.position.z;
                posX = posX + farawayVal - 0.5f;
                posY = posY + length / 2 - 0.5f;
                posY = UtilUser.instance.holdOne(posY, 10);
                posX = UtilUser.instance.holdOne(posX, 10);
                for (int i = 1; i <= hight; i++) {
                    for (int j = 0; j < length; j++) {
                        lieAreaHS.Add(new Vector3(posX + i, yPos, posY - j));
                    }
                }
                break;
        }
        if (isTestPos) {
            foreach (var pos in lieAreaHS) {
                testPosList.Add(Instantiate(posTestObj, pos, Quaternion.Euler(0, 0, 0)));
            }
        }
        //0 is good for ground , 1 is falldown, 2 is goal
        if (GroundManager.instance.isToBlock(lieAreaHS)) {
            resultStatus = GameDefine.BLOCK;
        } else {
            resultStatus = GroundManager.instance.lieMapArea(lieAreaHS, out fallDownAxis, curKeyCode, hight, UtilUser.instance.holdOne(checkPosAxis, 10), checkFallDownType);
        }
        // Only FALL_DOWN saves a failure and returns true, which makes setMoveDis clamp the pivot
        // to the map edge.
        if (resultStatus == GameDefine.FALL_DOWN) {
            GameDefine.addAndSaveFailCnt();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the pivot from identity by the same fraction as the block and reads back the child's
    /// world position, so the block centre follows an arc around the pivot edge. Returns {x, y} for
    /// A/D and {z, y} for W/S, each passed through holdOne with 100.
    /// </summary>
    private float[] getMovePosInfo() {
        standTs.rotation = Quaternion.Lerp(Quaternion.Euler(0, 0, 0), standObjToAng, curCount);
        if(curKeyCode == KeyCode.A || curKeyCode == KeyCode.D) {
            return new float[] { 
                UtilUser.instance.holdOne(standChild.position.x, 100), 
                UtilUser.instance.holdOne(standChild.position.y, 100) };
        } else {
            return new float[] { 
                UtilUser.instance.holdOne(standChild.position.z, 100), 
                UtilUser.instance.holdOne(standChild.position.y, 100) };
        }
    }

    public void resetPos() {
        // Does nothing while the body is awake.
        if (!rig.IsSleeping()) {
            return;
        }
        initPos(true);
    }

    /// <summary>
    /// With val true it also moves the block to (0, 1.5, 0), tells the camera, and restores x scale
    /// 2. In every case it restores the starting rotation, zeroes motion, re-enables control and
    /// gravity, and remeasures the block.
    /// </summary>
    private void initPos(bool val = false) {
        Vector3 toPos = Vector3.zero;
        if (val) {
            toPos = new Vector3(0, 1.5f, 0);
            transform.position = toPos;
            checkCameraFollow(toPos);
            ts.localScale = new Vector3(2, 1, 1);
        }
        transform.rotation = initQuater;
        rig.velocity = Vector3.zero;
        rig.angularVelocity = Vector3.zero;
        isFirstSleep = false;
        isCanControl = true;
        rig.constraints = RigidbodyConstraints.None;
        rig.useGravity = true;
        initCubeInfo();
    }

    void Update() {
        if (transform.position.y < -23) {
            initPos(true);
        }
        // setRotate is only ever set, never cleared in this class. Once set, the body becomes
        // kinematic and spins 150° per second about world up while rising 0.8 units per second.
        if (setRotate) {
            rig.isKinematic = true;
            transform.Rotate(Vector3.up * Time.deltaTime * 150, Space.World);
            transform.Translate(Vector3.up * Time.deltaTime * 0.8f, Space.World);
        }
    }

    public void cubeRotate() {
        setRotate = true;
    }

    private void setIsTriggerFalse() {
        col.isTrigger = false;
    }

    /// <summary>
    /// Every contact passes the other object's rounded y to SwitchManager. After a hole, a
    /// resetUnit hit records the landing cell with GroundManager and passes it to ShineManager as a
    /// one-cell set. Otherwise, before the first sleep, ground and start tiles only play the
    /// landing sound.
    /// </summary>
    private void OnCollisionEnter(Collision collision) {
        Vector3 collisionPos = collision.transform.position;
        collisionPos.y = UtilUser.instance.holdOne(collisionPos.y, 10);
        SwitchManager.inc.setSecGround(collisionPos.y); //to change ground posY 
        string colName = collision.collider.name;
        if (colName == "resetUnit" && resultStatus == GameDefine.HOLE) {
            GroundManager.instance.setPreLiePos(collisionPos);
            HashSet<Vector3> hitPosSet = new HashSet<Vector3>();
            hitPosSet.Add(collisionPos);
            ShineManager.inc.checkRoundGround(hitPosSet);
            playAduio(groundClip);
        } else if (!isFirstSleep) {
            if (colName == "groundUint_1" || colName == "startUnit") {
                playAduio(groundClip);
            } 
        }
    }

    private void checkCameraFollow(Vector3 toPos) {
        if (followObj != null) {
            followObj.do_Y_follow(toPos);
        }
    }

    public void setAduio(bool val) {
        isCanPlayAudio = val;
    }

    private void playAduio(AudioClip clip) {
        if (isCanPlayAudio) {
            adSource.clip = clip;
            adSource.Play();
        }
    }

    /// <summary>
    /// Puts the block under gravity with x, z and rotation locked so it drops straight down. It
    /// also clears isFirstSleep, so input waits for the body to sleep again.
    /// </summary>
    public void resetStatus() {
        rig.useGravity = true;
        isFirstSleep = false;
        rig.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
    }
}
