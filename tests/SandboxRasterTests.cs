// The sandbox's grid, building plates, track networks and wall stones (issue 4), through the start's commands.
using UnityEngine;
using Xunit;

public class SandboxRasterTests
{
    const string Bauen = "InaktivierbareObjekte/MenueBauen/Verschiebebereich/";
    const string Auswahl = "InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/";
    const string Platte = "InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/";

    // After take-off: build mode, the plate submenu of the build menu open.
    static Host ImBaumodus()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 1", "click " + Bauen + "ButtonBauplatte");
        return host;
    }

    // Job 1: on a grid of 5 a new plate lands on the grid line nearest the camera; it turns in 22.5° steps.
    [Fact]
    public void NewPlateSnapsToTheNearestGridLineAndTurnsInSteps()
    {
        Host host = ImBaumodus();
        host.Run("click " + Auswahl + "ButtonRaster-", "click " + Auswahl + "ButtonRaster-", "click " + Auswahl + "ButtonRaster-", "click " + Auswahl + "ButtonRaster-");
        Vector3 kamera = host.Find("Stillstandskamera").transform.position;
        host.Run("click " + Auswahl + "ButtonNeu", "frames 2");

        Transform platte = host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>().transform;
        Assert.Equal(0f, platte.position.x % 5f, 3);
        Assert.Equal(0f, platte.position.z % 5f, 3);
        Assert.InRange(platte.position.x - kamera.x, -2.5f, 2.5f);
        Assert.InRange(platte.position.z - kamera.z, -2.5f, 2.5f);

        host.Run("click " + Platte + "ButtonMehr", "click " + Platte + "GruppeDrehen/VBGruppeDrehen/ButtonWinkel+", "click " + Platte + "GruppeDrehen/VBGruppeDrehen/ButtonWinkel+");
        Assert.Equal(45f, platte.eulerAngles.y, 2);
    }
}
