/*
 * Gives shared helpers through a lazily created instance: snapping angles and values, a random
 * unit step on the ground plane, recursive material colouring, per-key call throttling, parsing a
 * name's last digit, and four touch-direction flags that on-screen controls set and movement code
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class UtilUser {
    
    static UtilUser _instance;
    public static UtilUser instance
    {
        get{
            if ( _instance == null ) _instance = new UtilUser ();
            return _instance;
        }
    }


    /// <summary>
    /// Rounds each Euler angle to the nearest 10 degrees; for example 47.3 becomes 4.73, then 5,
    /// then 50.
    /// </summary>
    public Quaternion reviseAng(Transform ts)
    {
        float angX = (ts.rotation.eulerAngles.x)/10;
        angX = Mathf.Round (angX);
        angX = angX*10;
        float angY = (ts.rotation.eulerAngles.y)/10;
        angY = Mathf.Round (angY);
        angY = angY*10;
        float angZ = (ts.rotation.eulerAngles.z)/10;
        angZ = Mathf.Round (angZ);
        angZ = angZ*10;
        
        return  Quaternion.Euler (angX , angY , angZ);
    }
    
    /// <summary>
    /// Rounds to 1/bei steps; with the default 10, 2.34 becomes 23.4, then 23, then 2.3.
    /// </summary>
    public float holdOne(float val , float bei = 10f)
    {
        return Mathf.Round (val*bei)/bei;
    }
    
    public Vector3 randForXZ(float dis = 1f)
    {
        Vector3 result = Vector3.zero;
        float v = Random.value;
        // Splits Random.value into four quarters, one per axis direction; the top quarter also
        // takes the value 1.
        if (v >= 0 && v <= 0.25)
        {
            result = Vector3.right;
        }else if (v > 0.25 && v <= 0.5)
        {
            result = Vector3.left;
        }else if (v > 0.5 && v <= 0.75)
        {
            result = Vector3.back;
        }else {
            result = Vector3.forward;
        }
        return result*dis;
    }
    
    public void setMaterialColor(Transform ts , Color color)
    {
        if (ts.childCount > 0)
        {
            // Children are coloured first, then this transform's own renderer if it has one.
            foreach(Transform child in ts)
            {
                setMaterialColor (child,color);
            }
        }
        
        if (ts.GetComponent<MeshRenderer>() == null) return ;
        
        var mateArr = ts.GetComponent<MeshRenderer>().materials;
        foreach (var mate in mateArr)
        {
             mate.color = color;
        }
    }
    
    public void doTweenMaterial(Transform ts , Color color , float time , float delay = 0f)
    {
        if (ts.childCount > 0)
        {
            foreach(Transform child in ts)
            {
                 // Children get no delay, so only the root's materials use the delay argument.
                 doTweenMaterial(child , color , time , 0);
            }
        }
        
        if (ts.GetComponent<MeshRenderer>() == null) return ;
        
        var mateArr = ts.GetComponent<MeshRenderer>().materials;
        foreach (var mate in mateArr)
        {
             mate.DOColor(color , time).SetDelay (delay);
        }
    }
    
    
    Dictionary<string , double> timeLimitDic = new Dictionary<string, double>();
    /// <summary>
    /// Returns true while key was last accepted less than time seconds ago. Otherwise it records
    /// now and returns false; with time 0.5, calls at 100.0, 100.3 and 100.6 return false, true,
    /// false.
    /// </summary>
    public bool isInInterval(string key , float time)
    {
        if (!timeLimitDic.ContainsKey(key))
        {
            timeLimitDic.Add (key , 0);
        }
        double totalSeconds = System.DateTime.Now.TimeOfDay.TotalSeconds;
        if (totalSeconds - timeLimitDic[key] > time)
        {
            timeLimitDic[key] = totalSeconds;
            return false;
        }
        return true;
    }
    
    public void deleteInterKey(string key)
    {
        if (timeLimitDic.ContainsKey(key))
            timeLimitDic.Remove (key);
    }
    
    public int getLastChatToInt (string str)
    {
        // Reads only the final character as one digit, as in GearManager's sort.
        return int.Parse (str.Substring (str.Length-1 , 1));
    }
    
    bool touchW, touchA, touchS, touchD;
    public void setTouchW(bool val)
    {
        touchW = val;
    }
    public void setTouchS(bool val)
    {
        touchS = val;
    }
    public void setTouchA(bool val)
    {
        touchA = val;
    }
    public void setTouchD(bool val)
    {
        touchD = val;
    }
    public bool getInputW()
    {
        return touchW;
    }
    public bool getInputA()
    {
        return touchA;
    }
    public bool getInputS()
    {
        return touchS;
    }
    public bool getInputD()
    {
        return touchD;
    }
    
    public void setObjMaterial(Transform ts)
    {
        
    }
    
}
