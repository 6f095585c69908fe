// The sandbox's trains, track diagram, flight and marble run (issue 5), through the start's commands.
using UnityEngine;
using Xunit;

public class SandboxZuegeTests
{
    // Job 9: the plane takes off by itself, turns on the arrow keys, P freezes it in build mode
    // and lets it go again; the main menu hangs in; zeppelins multiply every 10 s.
    [Fact]
    public void PlaneTakesOffTurnsAndPausesToBuildMode()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500");
        Transform plane = host.Find("Oberflieger").transform;
        Assert.True(plane.position.y > 200f);
        Assert.True(host.Find("InaktivierbareObjekte/MenueHauptmenue").activeSelf);
        Vector3 heading = plane.forward;

        host.Run("key LeftArrow 120");
        Assert.True(Vector3.Angle(heading, plane.forward) > 20f);

        Inaktiv inaktiv = host.Get<Inaktiv>("InaktivierbareObjekte");
        host.Run("key P 3");
        Assert.Equal(spStatus.Bauen, inaktiv.eSpielstatus);
        Rigidbody body = plane.GetComponent<Rigidbody>();
        Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
        host.Run("frames 40", "key P 3");
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.True(host.Find("Zeppeline").transform.childCount >= 3);
    }

    // Job 10: in build mode a ball launcher is placed on the ground (the build menu's handler);
    // its menu picks red and shoots a test ball into the launcher's "Kugeln".
    [Fact]
    public void BallLauncherShootsARedTestBall()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        DalvoZo kamera = host.Get<DalvoZo>("Stillstandskamera");
        kamera.transform.position = new Vector3(100f, 20f, 100f);
        kamera.OnButtonKugelgeneratorPressed();
        host.Run("frames 5");
        string menue = "InaktivierbareObjekte/MenueKugelgenerator/VerschiebbarerBereich/";
        host.Run("set " + menue + "GruppeFarbe/ToggleRot true", "click " + menue + "ButtonTestkugel", "frames 30");

        GameObject kugeln = host.Find("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/Kugelgenerator1/Kugeln");
        Assert.Equal(1, kugeln.transform.childCount);
        Assert.Equal(Color.red, kugeln.transform.GetChild(0).GetComponent<Light>().color);
    }
}
