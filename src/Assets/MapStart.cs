/*
 * Holds static state that stays valid across scene objects: a chapter flag, a stored camera
 * rotation and position, and a previous rotation. Start only asks GroundManager to build the map.
 * The GameObject overload of setCameraStatus applies whatever the other overload stored.
 */
using UnityEngine;

public class MapStart : MonoBehaviour {
    public const string CUBE_NAME = "cube";
    public const string END_UNIT = "endUnit";
    private static bool _isBigChapter = true;

    private static Quaternion preQua;
    private static Quaternion cameraQua;
    private static Vector3 cameraPos;

    void Start () {
        GroundManager.instance.initByScene();
    }

    void Update() {
    }

    public static bool isBigChapter {
        set {
            _isBigChapter = value;
        }
        get {
            return _isBigChapter;
        }
    }

    public static void setCameraStatus(Quaternion qua, Vector3 vec3) {
        cameraQua = qua;
        cameraPos = vec3;
    }

    public static void setCameraStatus(GameObject camera) {
        camera.transform.position = MapStart.cameraPos;
        camera.transform.rotation = MapStart.cameraQua;
    }

    public static Quaternion preQuaternion {
        set {
            preQua = value;
        }
        get {
            return preQua;
        }
    }
}
