using UnityEngine;
using Xunit;

public class RollTests : World
{
    [Fact]
    public void PressingWRollsTheStandingCubeOntoTwoCells()
    {
        Scenes.Init();
        var cube = Scenes.Level("E\no\no\nS");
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
