/*
 * Links switch gear objects to pairs of ground positions and toggles them when a one-cell contact
 * and a moving block touch a pair. init sorts the ground units by the last digit of their names
 * and pairs them two at a time, giving the n-th pair gear number n in the gear and opposite-gear
 * maps. checkGear is then called with the positions being lain on; it asks GroundManager to flip
 * the gear's state and tweens the gear to match. The single instance is created eagerly, and init
 * clears both maps so it can be run again for each level.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GearManager {
    
    //key is vector3 , value is gameobject of gear
    Dictionary<Dictionary<Vector3 , Vector3> , GameObject > gearDic = new Dictionary<Dictionary<Vector3 , Vector3> , GameObject>();

	/// <summary>
	/// Each key is a one-entry dictionary that holds a pair of positions; the two maps use opposite
	/// rotations for the same state.
	/// </summary>
	Dictionary<Dictionary<Vector3 , Vector3> , GameObject > oppositeDic = new Dictionary<Dictionary<Vector3 , Vector3> , GameObject>();

    static GearManager _inc = new GearManager ();
    public static GearManager inc
    {
        get{
            return _inc;
        }
    }
    
    /**
     * init plane gear when begin game
     * */
    public void init(GameObject[] groundUnit , Dictionary<int , GameObject> gears , Dictionary<int, GameObject> oppositeObjs)
    {
        gearDic.Clear ();
		oppositeDic.Clear ();
        
        List<GameObject> list = new List<GameObject>(groundUnit);
        list.Sort(compare);
        int len = list.Count;
        int gearIndex = 1;
        // Steps by two, so groundUnit needs an even count; after sorting, units 0 and 1 form gear
        // 1, units 2 and 3 form gear 2, and so on.
        for (int i = 0 ; i < len ; i += 2)
        {
            Dictionary<Vector3 , Vector3> tempDic = new Dictionary<Vector3,Vector3> ();
            tempDic.Add (list[i].transform.position , list[i+1].transform.position);
            if (gears.ContainsKey (gearIndex))
            {
                gearDic.Add (tempDic , gears[gearIndex]);
            }

			if (oppositeObjs.ContainsKey (gearIndex))
			{
				oppositeDic.Add (tempDic , oppositeObjs[gearIndex]);
			}
            gearIndex++;
        }
    }
    
    /**
     * uncenum pos is one , must check contact for gear
     * check collider gear when lieArea.count == 1
     * */
    public void checkGear(HashSet<Vector3> lieArea)
    {
        // Only a contact on exactly one cell can set off a gear.
        if (lieArea.Count != 1) return;

		HashSet<MoveBlockBase> blockPosHs = BlockMoveAi.inc.getBlockHs ();
		if (blockPosHs.Count == 0) return;

	
		Vector3 collPos = Vector3.zero;
		foreach (var v in lieArea)
		{
			collPos = v;
		}
		
		Vector3 blockReviseV;
		foreach (var block in blockPosHs)
		{
			// The block's position uses its resting ground y so it can match the stored ground
			// positions.
			blockReviseV = new Vector3(block.getBody().transform.position.x , block.getStayGroundY () , block.getBody().transform.position.z);
			foreach ( var key in oppositeDic.Keys)// rotate 0 or 60
			{
				// A pair matches when one of the two positions is its first entry and one is its
				// second; a pair can also be hit by a single position that equals both entries.
				if (key.ContainsKey(collPos) || key.ContainsKey(blockReviseV))
				{
					if (key.ContainsValue(collPos) || key.ContainsValue (blockReviseV))
					{
						GameObject gameObj = oppositeDic[key];
						bool val = GroundManager.instance.setOppGear(gameObj.transform.position);
						if (val)
						{
							gameObj.transform.DORotate(new Vector3(0,0,0) , 1f);
							gameObj.transform.DOScaleY(GameDefine.gearScaleY , 1f);
						}else{
							gameObj.transform.DOScaleY(1 , 1f);
							gameObj.transform.DORotate (new Vector3(0,60,0) , 1f);
						}
						AudioSource au = gameObj.GetComponent<AudioSource>();
						au.Play();
						// At most one pair per map is toggled for each block.
						break;
					}
				}
			}
			foreach ( var key in gearDic.Keys)
			{
				if (key.ContainsKey(collPos) || key.ContainsKey (blockReviseV))
				{
					if (key.ContainsValue(collPos) || key.ContainsValue (blockReviseV))
					{
						GameObject gameObj = gearDic[key];
						bool val = GroundManager.instance.setGear(gameObj.transform.position);
						if (val)
						{
							gameObj.transform.DOScaleY(GameDefine.gearScaleY , 1f);
							gameObj.transform.DORotate (new Vector3(0,60,0) , 1f);
						}else{
							gameObj.transform.DOScaleY(1 , 1f);
							gameObj.transform.DORotate (new Vector3(0,0,0) , 1f);
						}
						AudioSource au = gameObj.GetComponent<AudioSource>();
						au.Play();
						break;
					}
				}
			}
		}
    }
    
    
    private int compare(GameObject a , GameObject b)
    {
        int A = 0;
        int B = 0;
        // Orders by the final name character read as one digit, so a name ending in 3 sorts before
        // one ending in 7.
        A = int.Parse (a.name.Substring (a.name.Length - 1 , 1));
        B = int.Parse (b.name.Substring (b.name.Length - 1 , 1));

        if (A == B) return 0;
        if (A >= B) return 1;
        return -1;
    }
}
