/*
 * Builds and runs one map for a rolling cube. On scene load it gathers the tagged tiles, blocks,
 * switches, gears and other units into position sets, hands each kind to its own manager, and
 * drops the map in with staggered DOTween moves. During play, callers ask lieMapArea whether the
 * cells under the cube are supported, whether the cube reached the goal or a hole, and which axis
 * it topples around; isToBlock, setGear, setOppGear and isGear track the blocking cells. endMap
 * animates the map away and moves to the next map, the next chapter or the ending sequence.
 * initByScene must run once per scene before any query, because it resets the shared sets the
 * queries read.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
public class GroundManager
{

    /// <summary>
    /// Lazily created single instance that lives across scene loads, so initByScene clears or
    /// refills every per-scene collection.
    /// </summary>
    private static GroundManager _instance = null;
    private GameObject groundUnit;
    private GameObject mainCamera;

    private int col = 4;

    /// <summary>
    /// The first access also sets a 910x512 windowed resolution; later accesses only return the
    /// stored instance.
    /// </summary>
    public static GroundManager instance { get { if (_instance == null) { Screen.SetResolution(910, 512, false); _instance = new GroundManager(); } return _instance; } }
    /// <summary>
    /// Every walkable cell object and its position, filled by the init methods and walked by
    /// startMap and endMap. HashSet lookups use Vector3.Equals, which compares exactly, so a
    /// queried position must match a tile position exactly.
    /// </summary>
    private HashSet<GameObject> mapObjHs = new HashSet<GameObject>();
    private HashSet<Vector3> mapPosHs = new HashSet<Vector3>();
    /// <summary>
    /// Edge coordinates of the current footprint, keyed by the four direction constants; each
    /// lieMapArea call rewrites them and mapBounds reads them.
    /// </summary>
    private Dictionary<byte, float> boundsDic = new Dictionary<byte, float>();
    /// <summary>
    /// Cells that supported the cube in the latest lieMapArea call that found any support. A call
    /// that finds none leaves the set unchanged, so it then describes the last footprint that was
    /// on the ground.
    /// </summary>
    private HashSet<Vector3> preLiePosHS = new HashSet<Vector3>();
    private Vector3 endPos;
    private GameObject cube,endUnit,goalCube;
    private Rigidbody cubeRig;
    private bool isFinishMapStart = false;
    private HashSet<Vector3> blockPosHs = new HashSet<Vector3>();
    private HashSet<GameObject> blockObjHs = new HashSet<GameObject>();
    private HashSet<GameObject> moveBlockHs = new HashSet<GameObject>();
    /// <summary>
    /// Each gear cell gets its own one-entry dictionary from position to state. A false state makes
    /// isToBlock treat the cell as blocked. Gears start false and opposite gears start true.
    /// </summary>
    readonly private HashSet< Dictionary<Vector3, bool>> gearPosHs = new HashSet<Dictionary<Vector3, bool>>();
    private HashSet<GameObject> gearObjHs = new HashSet<GameObject>();
    readonly private HashSet<Dictionary<Vector3, bool>> oppositeGearPosHs = new HashSet<Dictionary<Vector3, bool>>();
    private HashSet <GameObject> oppositeGearObjHs = new HashSet<GameObject>();

    /// <summary>
    /// Position of the scene's throughUnit object, or Vector3.zero when the scene has none;
    /// lieMapArea compares footprints against it to report HOLE.
    /// </summary>
    private Vector3 throughUnit; 
    private GameObject goalArrow;
    /// <summary>
    /// Number of shine units in the scene; endMap subtracts it from the map object count when
    /// sizing its wait.
    /// </summary>
    private int shineUnitCnt = 0;

    /// <summary>
    /// Looks objects up by name and tag, so it must be called after the scene has loaded; cube,
    /// endUnit, goalCube and Main Camera must exist or the later calls on them throw a null
    /// reference.
    /// </summary>
    public void initByScene()
    {
        goalArrow = null;
        if (GameObject.Find("goalArrow")!=null)
        {
            goalArrow = GameObject.Find("goalArrow");
        }
        isFinishMapStart = false;
        cube = GameObject.Find("cube");
        endUnit = GameObject.Find("endUnit");
        cubeRig = cube.GetComponent<Rigidbody>();
        goalCube = GameObject.Find("goalCube");
        mainCamera = GameObject.Find("Main Camera");
        GameObject throughObj = GameObject.Find("throughUnit");
        if (throughObj == null)
        {
            throughUnit = Vector3.zero;
        }
        else
        {
            throughUnit = throughObj.transform.position;
        }
        // Entering a new big chapter: the camera pose is passed as values, and the cube is placed
        // at (0, 1.5, 0) and hidden until startMap's timer shows it.
        if (MapStart.isBigChapter)
        {
            MapStart.setCameraStatus(mainCamera.transform.rotation, mainCamera.transform.position);
            cube.transform.position=new Vector3(0,1.5f,0);
            cube.SetActive(false);
            
        }
        else
        {
            MapStart.setCameraStatus(mainCamera);
        }
        // Order matters: initMapData reads endUnit and resets the bounds, initNomalGround clears
        // mapObjHs and mapPosHs, and the later init methods only add to them. startMap comes last
        // because it animates what they collected.
        initMapData();
        initNomalGround();
        initBlockGround();
        initSwitchGround();
        initSecGround();
        initShineGround();
        initMoveGround();
        initGearGround();
        initToThreeGround();
        startMap();
    }

    /// <summary>
    /// Registers every groundUnit tile. Outside a big chapter, a tile at x=0, z=0 stays visible so
    /// the cube has ground at once, and every other tile is hidden until startMap drops it in.
    /// Tiles whose name contains showShineUnitTriger also pass their position to ShineManager.
    /// </summary>
    private void initNomalGround()
    {
        
        mapObjHs.Clear();
        mapPosHs.Clear();
        GameObject[] ground = GameObject.FindGameObjectsWithTag("groundUnit");
        foreach (GameObject item in ground)
        {
            mapPosHs.Add(item.transform.position);

            UtilUser.instance.setObjMaterial(item.transform);
            if (item.transform.position.x == 0 && item.transform.position.z == 0 && !MapStart.isBigChapter)
            {
                item.SetActive(true);
            }
            else
            {
                item.SetActive(false);
            }
            if (item.name.IndexOf("showShineUnitTriger") > -1)
            {
                ShineManager.inc.setShowFadePos(item.transform.position);
            }


            mapObjHs.Add(item);
        }
    }

    /// <summary>
    /// Static blocks stay out of the walkable sets; their positions only feed isToBlock.
    /// </summary>
    private void initBlockGround()
    {
        blockPosHs.Clear();
        blockObjHs.Clear();
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("blockUnit");
        foreach (GameObject item in blocks)
        {
            blockPosHs.Add(item.transform.position);
            blockObjHs.Add(item);
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Switch units count as walkable ground, and their objects are handed to SwitchManager.
    /// </summary>
    private void initSwitchGround()
    {
        GameObject[] switchUnits = GameObject.FindGameObjectsWithTag("switchUnit");
        List<GameObject> switchUnitPos = new List<GameObject>();
        foreach (GameObject item in switchUnits)
        {
            mapObjHs.Add(item);
            mapPosHs.Add(item.transform.position);
            item.SetActive(false);
            switchUnitPos.Add(item);
        }
        SwitchManager.inc.initJumpArea(switchUnitPos);
    }

    private void initSecGround()
    {
        GameObject[] secUnits = GameObject.FindGameObjectsWithTag("secGround");
        foreach (GameObject item in secUnits)
        {
            mapObjHs.Add(item);
            mapPosHs.Add(item.transform.position);
            UtilUser.instance.setObjMaterial(item.transform);
            item.SetActive(false);

        }
    }

    /// <summary>
    /// Shine units are walkable, but they stay active and are made invisible with a zero-alpha
    /// white material; startMap skips them by name. Dictionary.Add throws if two shine units share
    /// a position.
    /// </summary>
    private void initShineGround()
    {
        GameObject[] shineUnits = GameObject.FindGameObjectsWithTag("shineUnit");
        shineUnitCnt = shineUnits.Length;
        Color shineUnitColor = new Color(1, 1, 1, 0);
        HashSet<GameObject> shineUnitHs = new HashSet<GameObject>();
        Dictionary<Vector3, GameObject> shineUnitDic = new Dictionary<Vector3, GameObject>();
        foreach (GameObject item in shineUnits)
        {
            shineUnitHs.Add(item);
            shineUnitDic.Add(item.transform.position, item);
            mapObjHs.Add(item);
            mapPosHs.Add(item.transform.position);
            UtilUser.instance.setMaterialColor(item.transform, shineUnitColor);
        }
        ShineManager.inc.initShineGround(shineUnitHs, shineUnitDic);
    }

    /// <summary>
    /// Moving blocks are neither ground nor static blocks here; BlockMoveAi owns them, and
    /// isToBlock asks it about them.
    /// </summary>
    private void initMoveGround()
    {
        moveBlockHs.Clear();
        GameObject[] moveUnits = GameObject.FindGameObjectsWithTag("moveUnit");
        foreach (GameObject item in moveUnits)
        {
            moveBlockHs.Add(item);
            item.SetActive(false);
        }
        BlockMoveAi.inc.initData(moveUnits);
    }
    /// <summary>
    /// Gear and opposite gear units are indexed by the integer getLastChatToInt takes from their
    /// names, so two units of one kind with the same integer make Dictionary.Add throw. Their y
    /// passes through holdOne before the position is stored, and that adjusted position is the key
    /// that setGear, setOppGear, isGear and isToBlock must match exactly.
    /// </summary>
    private void initGearGround()
    {
        GameObject[] gearUnit = GameObject.FindGameObjectsWithTag("gearGroundUnit");
        GameObject[] gearMoveUnit = GameObject.FindGameObjectsWithTag("gearUnit");
        gearPosHs.Clear();
        oppositeGearPosHs.Clear();
        gearObjHs.Clear();
        oppositeGearObjHs.Clear();

        Dictionary<int, GameObject> gearMoveUnitDic = new Dictionary<int, GameObject>();
        
        foreach (GameObject moveUnit in gearMoveUnit)
        {
            gearMoveUnitDic.Add(UtilUser.instance.getLastChatToInt(moveUnit.name), moveUnit);

            Dictionary<Vector3, bool> gearDic = new Dictionary<Vector3, bool>();
            moveUnit.transform.position = new Vector3(moveUnit.transform.position.x, UtilUser.instance.holdOne(moveUnit.transform.position.y, 10), moveUnit.transform.position.z);
            gearDic.Add(moveUnit.transform.position, false);
            // Gears start flattened to 0.04 in y; startMap's timer grows them back to 1.
            moveUnit.transform.localScale = new Vector3(1, 0.04f, 1);
            gearObjHs.Add(moveUnit);
            gearPosHs.Add(gearDic);
            moveUnit.SetActive(false);
        }

        GameObject[] oppositeGearUnit = GameObject.FindGameObjectsWithTag("oppositeGearUnit");

        Dictionary<int, GameObject> oppositeGearUnitDic = new Dictionary<int, GameObject>();

        foreach (GameObject oppositeGearObj in oppositeGearUnit)
        {
            oppositeGearUnitDic.Add(UtilUser.instance.getLastChatToInt(oppositeGearObj.name), oppositeGearObj);

            Dictionary<Vector3, bool> oppsiteGearDic = new Dictionary<Vector3, bool>();
            oppositeGearObj.transform.position = new Vector3(oppositeGearObj.transform.position.x, UtilUser.instance.holdOne(oppositeGearObj.transform.position.y, 10), oppositeGearObj.transform.position.z);

            oppsiteGearDic.Add(oppositeGearObj.transform.position, true);
            oppositeGearObj.transform.localScale = new Vector3(1, GameDefine.gearScaleY, 1);
            oppositeGearPosHs.Add(oppsiteGearDic);
            oppositeGearObjHs.Add(oppositeGearObj);
            oppositeGearObj.SetActive(false);
        }

        // GearManager receives the gear ground tiles and both name-indexed gear tables; the ground
        // tiles then join the walkable sets.
        GearManager.inc.init(gearUnit, gearMoveUnitDic, oppositeGearUnitDic);

        foreach (GameObject item in gearUnit)
        {
            mapObjHs.Add(item);
            mapPosHs.Add(item.transform.position);
            item.SetActive(false);
        }
    }
    /// <summary>
    /// toThree positions go to ToThreeManager, and the tiles also count as walkable ground.
    /// </summary>
    private void initToThreeGround()
    {
        GameObject[] toThreeObjs = GameObject.FindGameObjectsWithTag("toThreeUnit");
        HashSet<Vector3> toThree = new HashSet<Vector3>();
        foreach (GameObject item in toThreeObjs)
        {
            toThree.Add(item.transform.position);
            mapObjHs.Add(item);
            mapPosHs.Add(item.transform.position);
            item.SetActive(false);
        }
        ToThreeManager.inc.init(toThree);
    }
    /// <summary>
    /// Resets the bounds and the remembered footprint. boundsDic needs all four keys, because
    /// lieMapArea and mapBounds index it without checks.
    /// </summary>
    private void initMapData()
    {

        boundsDic.Clear();
        preLiePosHS.Clear();
        boundsDic.Add(GameDefine.TYPE_A, 0);
        boundsDic.Add(GameDefine.TYPE_D, 0);
        boundsDic.Add(GameDefine.TYPE_S, 0);
        boundsDic.Add(GameDefine.TYPE_W, 0);
        endPos = endUnit.transform.position;
        mapPosHs.Add(endPos);
    }

    /// <summary>
    /// Drops the map in and uses a tween on the cube as a timer for when play may start. Each tile
    /// is lifted 1 unit and shifted in XZ by randForXZ(1f), then tweened back over 0.5 s. Delays
    /// grow by 0.05 s per tile so tiles land one after another, and each tile is activated when its
    /// tween starts.
    /// </summary>
    private void startMap()
    {
        if (!MapStart.isBigChapter)
        {
            // Restores the cube facing that endMap saved, so the rotation carries over between
            // maps.
            cube.transform.rotation = MapStart.preQuaternion;
        }
        else
        {
            cube.GetComponent<RollCubeNew>().setAduio(true);
        }
        // The cube stays frozen and kinematic during the intro, so physics cannot drop it while
        // tiles are still arriving.
        cubeRig.constraints = RigidbodyConstraints.FreezeAll;
        cubeRig.isKinematic = true;
        float tm = 0;
        int allCnt = this.mapObjHs.Count + this.blockObjHs.Count;
        int shineCnt = 0;
        
        foreach (GameObject ground in mapObjHs)
        {
            // Skips the start tile under the cube, which initNomalGround left visible.
            if (ground.transform.position.y == GameDefine.FIRST_FLOOR_Y && ground.transform.position.x == 0 && ground.transform.position.z == 0 && !MapStart.isBigChapter)
            {
                continue;
            }
            // Shine units stay in place and invisible; they are counted so the later delays leave
            // out their slots.
            if (ground.name.IndexOf("shineUnit") > -1)
            {
                shineCnt++;
                continue;
            }
            Vector3 pos = ground.transform.position;
            ground.transform.position = ground.transform.position + UtilUser.instance.randForXZ(1f) + Vector3.up * 1;
            ground.transform.DOMove(pos, 0.5f).SetDelay(tm).OnStart(() =>
            {
                ground.SetActive(true);
            });
            tm += 0.05f;
        }

        foreach (GameObject block in blockObjHs)
        {
            Vector3 pos = block.transform.position;
            block.transform.position = block.transform.position + UtilUser.instance.randForXZ(1f) + Vector3.up * 1;
            block.transform.DOMove(pos, 0.5f).SetDelay(tm).OnStart(() =>
            {
                block.SetActive(true);
            });
            tm += 0.05f;
        }

        //moveGround
        float moveTm = 0;
        foreach (GameObject moveBlock in moveBlockHs)
        {
            Vector3 pos = moveBlock.transform.position;
            moveBlock.transform.position = moveBlock.transform.position + Vector3.up;
            // Moving blocks start after all counted slots. For example, 10 map objects with 2
            // shine units plus 3 blocks give (13 - 2) * 0.05 = 0.55 s, then 0.05 s more for each
            // moving block.
            moveBlock.transform.DOMove(pos, 0.5f).SetDelay((allCnt - shineCnt) * 0.05f + moveTm).OnStart(() =>
            {
                moveBlock.SetActive(true);
            });
            moveTm += 0.05f;
        }

        // Moving the cube to its own position only serves as a timer of (allCnt - shineCnt) * 0.05
        // + 1 s, which is 1.55 s with the numbers above. On completion the cube is shown, physics
        // is released, isFinishMapStart becomes true and the gears appear.
        cube.transform.DOMove(cube.transform.position, (allCnt - shineCnt) * 0.05f + 1f).OnComplete(() =>
        {
            cube.SetActive(true);
            cubeRig.constraints = RigidbodyConstraints.None;
            cubeRig.isKinematic = false;
            isFinishMapStart = true;
            cube.GetComponent<RollCubeNew>().setAduio(true);
            foreach (GameObject item in gearObjHs)
            {
                item.SetActive(true);
                item.transform.DOScaleY(1, 0.5f);
            }
            foreach (GameObject item in oppositeGearObjHs)
            {
                item.SetActive(true);
            }
        });
        // Runs at once, before the timer ends; this scene's big-chapter setup has already been
        // applied.
        MapStart.isBigChapter = false;
    }

    /// <summary>
    /// Saves step data and then takes one of two paths: another map in the same chapter, or the end
    /// of the chapter.
    /// </summary>
    public void endMap()
    {
        if (goalArrow!=null)
        {
            goalArrow.GetComponent<Arrow>().fadeOut();
        }
        
        GameDefine.saveStepData();
        // Next map in the chapter: gears shrink away, tiles sink 1 unit with random XZ drift,
        // static blocks follow, moving blocks rise instead, and endUnit stays to carry the cube.
        if (GameDefine.isHasNextScene())
        {
            GameDefine.saveGameChapter();
            foreach (GameObject gear in gearObjHs)
            {
                gear.transform.DOScaleY(0, 0.3f).OnComplete(() =>
                {
                    gear.SetActive(false);
                });
            }
            foreach (GameObject oppoGear in oppositeGearObjHs)
            {
                oppoGear.transform.DOScaleY(0, 0.3f).OnComplete(() =>
                {
                    oppoGear.SetActive(false);
                });
            }
            float tm = 0;
            // Only non-shine map objects and moving blocks add to the wait; static blocks do not.
            // With 12 map objects, 2 shine units and 3 moving blocks, allCnt is 13 and the timer
            // runs 13 * 0.05 + 0.5 = 1.15 s.
            int allCnt=this.mapObjHs.Count-shineUnitCnt;
            foreach (GameObject ground in mapObjHs)
            {

                if (ground.name=="endUnit")
                {
                    continue;
                }
                if (ground.name.IndexOf("shineUnit") > -1)
                {
                    continue;
                }
                Vector3 pos = ground.transform.position + UtilUser.instance.randForXZ(1) - Vector3.up * 1;
                ground.transform.DOMove(pos, 0.5f).SetDelay(tm).OnComplete(() =>
                {
                    ground.SetActive(false);
                });
                tm += 0.05f;
            }
            foreach (GameObject block in blockObjHs)
            {
                Vector3 pos = block.transform.position + UtilUser.instance.randForXZ(1) - Vector3.up * 1;
                block.transform.DOMove(pos, 0.5f).SetDelay(tm).OnComplete(() =>
                {
                    block.SetActive(false);
                });
                tm += 0.05f;
            }

            allCnt = moveBlockHs.Count + allCnt;

            foreach (GameObject moveBlock in moveBlockHs)
            {

                Vector3 pos = moveBlock.transform.position;
                moveBlock.transform.DOMove(pos + Vector3.up, 0.5f).SetDelay(tm).OnComplete(() =>
                {
                    moveBlock.SetActive(false);
                });
                tm += 0.05f;
            }


            // Another self-move used as a timer. Afterwards endUnit and the cube slide to x=0, z=0
            // over 1.5 s, where the next map keeps its start tile visible, and gotoNextScene runs
            // when the cube arrives.
            cube.transform.DOMove(cube.transform.position, allCnt * 0.05f + 0.5f).OnComplete(() =>
             {
                 endUnit.transform.DOMove(new Vector3(0, GameDefine.FIRST_FLOOR_Y, 0), 1.5f);
                 cube.transform.DOMove(new Vector3(0, cube.transform.position.y, 0), 1.5f).OnComplete(gotoNextScene);

             });

            // Saved now so the next map's startMap can restore the cube's facing.
            MapStart.preQuaternion = cube.transform.rotation;


        }
        else
        {
            // Last map of the chapter: both role data flags are saved, the UI scene is removed,
            // the move tip is hidden and the cube's constraints are lifted.
            GameDefine.setAndSaveRoleData("KEY_CHAPTER_STEP", true);
            GameDefine.setAndSaveRoleData("KEY_CHAPTER_FAIL", true);
            ChangeSceneManager.inc.removeUIScene();

            MoveTip moveTip=cube.GetComponent<MoveTip>();
            if (moveTip!=null)
            {
                moveTip.setTipActiveFalse();
            }


            cubeRig.constraints = RigidbodyConstraints.None;
            if (GameDefine.isHasNextBigScene())
            {
                cube.GetComponent<RollCubeNew>().cubeRotate();
            }

            // Unlike the branch above, shine units sink here too; only endUnit is skipped.
            float tm = 0;
            int allCnt = this.mapObjHs.Count - shineUnitCnt;
            foreach (GameObject ground in mapObjHs)
            {

                if (ground.name == "endUnit")
                {
                    continue;
                }
                Vector3 pos = ground.transform.position + UtilUser.instance.randForXZ(1) + Vector3.down * 1;
                ground.transform.DOMove(pos, 0.5f).SetDelay(tm).OnComplete(() =>
                {
                    ground.SetActive(false);
                });
                tm += 0.05f;
            }
            // Set so that the next initByScene takes the big-chapter path.
            MapStart.isBigChapter = true;
            // goalCube's move is a timer of allCnt * 0.05 + 0.5 s. It then either loads the next
            // big chapter with a fade or plays the ending.
            goalCube.transform.DOMove(cube.transform.position, allCnt * 0.05f + 0.5f).OnComplete(() =>
            {
                if (GameDefine.isHasNextBigScene())
                {
                    GameDefine.saveGameChapter();
                    string nextSceneName = GameDefine.getNextBigChapterName();
                    ChangeSceneManager.inc.gotoSceneByFade(nextSceneName);
                }
                else
                {
                    
                    // No further big chapter: a zero-length DOMoveX with a 4 s delay on the loaded
                    // prefab acts as the timer for the camera sequence. The lambdas capture the
                    // variable item, not its current value, so when they run it refers to the
                    // instance created below.
                    GameObject item = (GameObject)Resources.Load("prefab/gongxi", typeof(GameObject));
                    
                    item.transform.DOMoveX(0, 0).SetDelay(4).OnComplete(() =>
                    {
                        mainCamera.GetComponent<CameraFollow>().stopUpdatePos();
                        // Local ending camera position; inside this lambda it hides the field of
                        // the same name.
                        Vector3 endPos = new Vector3(2.77f, 3.72f, 5.5f);
                        mainCamera.transform.DORotate(new Vector3(30, 31, 0), 1).OnComplete(() =>
                        {
                            mainCamera.transform.DORotate(new Vector3(37, 31, 0), 1);
                        });
                        mainCamera.transform.DOMove(endPos,2).OnComplete(()=>
                        {
                            mainCamera.GetComponent<CameraFollow>().playEnding();
                            // Once the ending has started, a 35 s timer returns to GameStartScene.
                            item.transform.DOMoveX(0, 0).SetDelay(35).OnComplete(()=>
                            {
                                ChangeSceneManager.inc.gotoSceneByFade("GameStartScene");
                            });
                        });
                    });
                    
                    // The instance fades from alpha 0 to 1 over 1.5 s while moving from the cube
                    // to a fixed point.
                    item=GameObject.Instantiate(item);
                    UtilUser.instance.setMaterialColor(item.transform, new Color(1, 1, 1, 0));
                    UtilUser.instance.doTweenMaterial(item.transform, new Color(1, 1, 1, 1), 1.5f);
                    item.transform.position = cube.transform.position;
                    item.transform.DOMove(new Vector3(6.11f, 1, 4.97f), 1.5f);
                    
                }

            });
        }

        // Runs at once in both branches, before any of the timers above finish.
        goalCube.SetActive(false);
    }

    /// <summary>
    /// Called when the cube arrives at the end of endMap's first branch; it uses the plain scene
    /// change, not the fade.
    /// </summary>
    void gotoNextScene()
    {
        string nextSceneName = GameDefine.getNextChapterName();
        ChangeSceneManager.inc.gotoScene(nextSceneName);
    }

    /// <summary>
    /// Judges area, the set of floor cells the cube covers. liedCnt counts the cells that are
    /// ground. The first supported cell clears preLiePosHS, which then holds exactly the supported
    /// cells; a footprint with no support leaves it holding the previous ones. The loop also
    /// records the min x (leftX), max x (rightX), min z (topZ) and max z (buttonZ) of area.
    /// </summary>
    public byte lieMapArea(HashSet<Vector3> area, out Vector3 axisVec, KeyCode inputKeyCode, float hight = 0, float middleVal = 0, byte type = 0)
    {
        int liedCnt = 0;
        float leftX = 0;
        float rightX = 0;
        float topZ = 0;
        float buttonZ = 0;

        bool isFirst = false;

        bool isFirstLied = false;
        axisVec = Vector3.zero;
        int hsCnt = preLiePosHS.Count;
        foreach (Vector3 pos in area)
        {
            if (mapPosHs.Contains(pos))
            {
                if (!isFirstLied)
                {
                    preLiePosHS.Clear();
                    isFirstLied = true;
                }
                liedCnt++;
                preLiePosHS.Add(pos);
            }
            if (!isFirst)
            {
                leftX = pos.x;
                rightX = pos.x;
                buttonZ = pos.z;
                topZ = pos.z;
                isFirst = true;
            }
            else
            {
                // else-if is enough, since after the first position no value can be both below the
                // minimum and above the maximum.
                if (leftX > pos.x)
                {
                    leftX = pos.x;
                }
                else if (rightX < pos.x)
                {
                    rightX = pos.x;
                }
                if (topZ > pos.z)
                {
                    topZ = pos.z;
                }
                else if (buttonZ < pos.z)
                {
                    buttonZ = pos.z;
                }
            }

        }

        // No support: the bounds come from the last supported footprint, widened by half a cell on
        // each side. If preLiePosHS is empty, the area's own extents are kept.
        if (liedCnt == 0)
        {
            bool isPreFirst = false;
            foreach (Vector3 pos in preLiePosHS)
            {
                if (!isPreFirst)
                {
                    leftX = pos.x;
                    rightX = pos.x;
                    topZ = pos.z;
                    buttonZ = pos.z;
                    isPreFirst = true;
                }
                else
                {
                    if (leftX > pos.x)
                    {
                        leftX = pos.x;
                    }
                    else if (rightX < pos.x)
                    {
                        rightX = pos.x;
                    }
                    if (topZ > pos.z)
                    {
                        topZ = pos.z;
                    }
                    else if (buttonZ < pos.z)
                    {
                        buttonZ = pos.z;
                    }
                }

            }
            boundsDic[GameDefine.TYPE_A] = leftX - 0.5f;
            boundsDic[GameDefine.TYPE_D] = rightX + 0.5f;
            boundsDic[GameDefine.TYPE_S] = topZ - 0.5f;
            boundsDic[GameDefine.TYPE_W] = buttonZ + 0.5f;
        }
        else
        {
            boundsDic[GameDefine.TYPE_A] = rightX - 0.5f;
            boundsDic[GameDefine.TYPE_D] = leftX + 0.5f;
            boundsDic[GameDefine.TYPE_S] = topZ - 0.5f;
            boundsDic[GameDefine.TYPE_W] = buttonZ + 0.5f;
        }

        // Goal: the cube covers one cell, and the only remembered support is the end position.
        // Because preLiePosHS can keep an earlier footprint, this checks the remembered set, not
        // liedCnt.
        if (preLiePosHS.Contains(endPos) && preLiePosHS.Count == 1 && area.Count == 1)
        {
            return GameDefine.PASS;
        }
        // HOLE when exactly one cell supports the footprint and area contains throughUnit.
        if (liedCnt == 1)
        {
            foreach (Vector3 value in area)
            {
                if (value == throughUnit)
                {
                    return GameDefine.HOLE;
                }
            }

        }
        // Support needs a strict majority: area size 1 needs 1, size 2 needs 2, size 3 needs 2 and
        // size 4 needs 3.
        float minNum = 0;
        int areaCntCalRes = area.Count % 2;
        if (areaCntCalRes == 0)
        {
            minNum = area.Count / 2 + 1;
        }
        else
        {
            minNum = Mathf.Ceil(area.Count / 2f);
        }


        if (liedCnt >= minNum)
        {
            return GameDefine.NOT_FALLDOWN;
        }
        // Otherwise the footprint still holds when exactly hight cells are supported and that many
        // remembered cells lie at middleVal on the axis type selects. The Vector3 indexer maps 0
        // to x, 1 to y and 2 to z, and any other index throws IndexOutOfRangeException.
        if (liedCnt == hight)
        {
            int hasLiedCnt = 0;
            foreach (Vector3 pos in preLiePosHS)
            {
                if (pos[type] == middleVal)
                {
                    hasLiedCnt++;
                }
            }
            if (hasLiedCnt == hight)
            {
                return GameDefine.NOT_FALLDOWN;
            }
        }
        // One supported cell with hight 1 means the cube tips over an edge. tag records where that
        // cell sits: for a footprint one column wide in x, 0 at max z and 1 otherwise; else 2 at
        // max x and 3 otherwise. A type equal to RollCubeNew.TYPE_AD picks left or right as the
        // axis; any other type picks forward or back.
        if (liedCnt == 1 && hight == 1)
        {
            int tag = -1;
            foreach (Vector3 pos in preLiePosHS)
            {
                if (rightX == leftX)
                {
                    if (pos.z == buttonZ)
                    {
                        tag = 0;

                    }
                    else
                    {
                        tag = 1;

                    }
                }
                else if (pos.x == rightX)
                {
                    tag = 2;
                   
                }
                else
                {
                    tag = 3;
                }
            }
            if (type == RollCubeNew.TYPE_AD)
            {
                if (tag == 0)
                {
                    axisVec = Vector3.left;
                }
                else
                {
                    axisVec = Vector3.right;
                }
            }
            else
            {
                if (tag == 2)
                {
                    axisVec = Vector3.forward;
                }
                else
                {
                    axisVec = Vector3.back;
                }
            }

            return GameDefine.FALL_DOWN_BOUND;

        }


        // Plain fall: the axis follows the pressed key. Keys other than W, A, S and D leave
        // axisVec at Vector3.zero.
        switch (inputKeyCode)
        {
            case KeyCode.W:
                axisVec = Vector3.right;
                break;
            case KeyCode.S:
                axisVec = Vector3.left;
                break;
            case KeyCode.A:
                axisVec = Vector3.forward;
                break;
            case KeyCode.D:
                axisVec = Vector3.back;
                break;
        }
        return GameDefine.FALL_DOWN;
    }
    /// <summary>
    /// Any dir other than TYPE_A, TYPE_D or TYPE_W returns the TYPE_S bound.
    /// </summary>
    public float mapBounds(byte dir)
    {
        switch (dir)
        {
            case GameDefine.TYPE_A:
                return boundsDic[GameDefine.TYPE_A];
            case GameDefine.TYPE_D:
                return boundsDic[GameDefine.TYPE_D];
            case GameDefine.TYPE_W:
                return boundsDic[GameDefine.TYPE_W];
            default:
                return boundsDic[GameDefine.TYPE_S];
        }
    }
    /// <summary>
    /// True once startMap's timer has released the cube; callers may also set it.
    /// </summary>
    public bool isFinMapStart { get { return isFinishMapStart; } set { isFinishMapStart = value; } }
    /// <summary>
    /// True as soon as any cell of lieHs is a static block, or a gear or opposite gear whose state
    /// is false, or when BlockMoveAi reports a moving block there. Cells in none of these sets do
    /// not block.
    /// </summary>
    public bool isToBlock(HashSet<Vector3> lieHs)
    {
        foreach (Vector3 item in lieHs)
        {
            if (blockPosHs.Contains(item))
            {

                return true;
            }
            foreach (Dictionary<Vector3, bool> gearDic in gearPosHs)
            {
                if (gearDic.ContainsKey(item))
                {
                    if (!gearDic[item])
                    {
                        return true;
                    }
                }
            }
            foreach (Dictionary<Vector3, bool> gearDic in oppositeGearPosHs)
            {
                if (gearDic.ContainsKey(item))
                {
                    if (!gearDic[item])
                    {
                        return true;
                    }
                }
            }
        }

        if (BlockMoveAi.inc.checkToMoveBlock(lieHs))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Toggles the gear at pos and returns its new state, so true means the cell no longer blocks;
    /// returns false when pos is not a gear.
    /// </summary>
    public bool setGear(Vector3 pos)
    {
        foreach (Dictionary<Vector3, bool> gearDic in gearPosHs)
        {
            if (gearDic.ContainsKey(pos))
            {
                gearDic[pos] = !gearDic[pos];
                return gearDic[pos];
            }
        }

        return false;
    }
    /// <summary>
    /// Same toggle for opposite gears, but a pos that is not an opposite gear returns true.
    /// </summary>
    public bool setOppGear(Vector3 pos)
    {
        foreach (Dictionary<Vector3, bool> gearDic in oppositeGearPosHs)
        {
            if (gearDic.ContainsKey(pos))
            {
                gearDic[pos] = !gearDic[pos];
                return gearDic[pos];
            }
        }

        return true;
    }
    /// <summary>
    /// Replaces the remembered footprint with a single cell, which lieMapArea falls back on and
    /// checks for the goal.
    /// </summary>
    public void setPreLiePos(Vector3 pos)
    {
        preLiePosHS.Clear();
        preLiePosHS.Add(pos);
    }

    public Vector3 getThroughUnit()
    {
        return this.throughUnit;
    }

    /// <summary>
    /// Exact position match against the walkable cells collected for this scene; static and moving
    /// blocks are not part of that set.
    /// </summary>
    public bool isGround(Vector3 pos)
    {
        if (this.mapPosHs.Contains(pos))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts from true, so a position that is not a gear returns true. When pos is in both tables,
    /// the opposite gear's state decides, because that table is checked last.
    /// </summary>
    public bool isGear(Vector3 pos)
    {
        bool getTag = true;
        foreach (Dictionary<Vector3, bool> gearDic in gearPosHs)
        {
            if (gearDic.ContainsKey(pos))
            {
                if (gearDic[pos])
                {
                    getTag = true;
                }
                else
                {
                    getTag = false;
                }

            }
        }
        foreach (Dictionary<Vector3, bool> gearDic in oppositeGearPosHs)
        {
            if (gearDic.ContainsKey(pos))
            {
                if (gearDic[pos])
                {
                    getTag = true;
                }
                else
                {
                    getTag = false;
                }

            }
        }
        return getTag;
    }


}
