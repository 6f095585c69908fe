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
}
