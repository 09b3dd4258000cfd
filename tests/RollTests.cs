using UnityEngine;
using Xunit;

public class RollTests : World
{
    static GameObject Box(string name, Vector3 pos, Vector3 scale, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = pos;
        go.transform.localScale = scale;
        go.AddComponent<Collider>();
        return go;
    }

    [Fact]
    public void PressingWRollsTheStandingCubeOntoTwoCells()
    {
        var stand = new GameObject("standObj");
        new GameObject("standChild").transform.SetParent(stand.transform, false);
        Resources.Register("prefab/standObj", stand);
        new GameObject("map").AddComponent<MapStart>();
        var cube = Box("cube", new Vector3(0, 1.5f, 0), new Vector3(2, 1, 1));
        cube.layer = LayerMask.NameToLayer("objLayer");
        cube.transform.rotation = Quaternion.Euler(0, 0, 90);
        cube.AddComponent<Rigidbody>();
        cube.AddComponent<AudioSource>();
        cube.AddComponent<RollCubeNew>();
        Box("startUnit", new Vector3(0, -0.1f, 0), new Vector3(1, 0.2f, 1), "groundUnit");
        Box("groundUint_1", new Vector3(0, -0.1f, 1), new Vector3(1, 0.2f, 1), "groundUnit");
        Box("groundUint_1", new Vector3(0, -0.1f, 2), new Vector3(1, 0.2f, 1), "groundUnit");
        Box("endUnit", new Vector3(0, -0.1f, 3), new Vector3(1, 0.2f, 1), "groundUnit");
        new GameObject("goalCube");
        new GameObject("ending").AddComponent<UnityEngine.UI.RawImage>();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<CameraFollow>().cube = cube;

        for (int i = 0; i < 500 && !(GroundManager.instance.isFinMapStart && cube.GetComponent<Rigidbody>().IsSleeping()); i++) Engine.Frame();
        Assert.Equal("(0, 1, 0)", cube.transform.position.ToString());

        UtilUser.instance.setTouchW(true);
        Engine.Frame();
        UtilUser.instance.setTouchW(false);
        Engine.Run(1);

        Assert.Equal("(0, 0.5, 1.5)", cube.transform.position.ToString());
        Assert.Equal("(1, 1, 2)", cube.GetComponent<Collider>().bounds.size.ToString());
        Assert.Equal(1, GameDefine.getRoleStep());
    }
}
