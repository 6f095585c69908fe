// The sandbox's grid, building plates, track networks and wall stones (issue 4), through the start's commands.
using UnityEngine;
using Xunit;

public class SandboxRasterTests
{
    const string Bauen = "InaktivierbareObjekte/MenueBauen/Verschiebebereich/";
    const string Auswahl = "InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/";
    const string Platte = "InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/";
    const string Batch = "InaktivierbareObjekte/MenueBatch/VerschiebbarerBereich/";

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

    static Transform NeuePlatte(Host host)
    {
        host.Run("click " + Auswahl + "ButtonNeu", "frames 2");
        return host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>().transform;
    }

    // Job 2: a plate made from the build menu becomes a batch step; after a reset the step rebuilds it.
    [Fact]
    public void PlateFromTheBuildMenuIsRebuiltFromTheBatchLog()
    {
        Host host = ImBaumodus();
        Transform platte = NeuePlatte(host);
        host.Run("click " + Platte + "GruppeLinks/ButtonLinks+", "click " + Platte + "ButtonFertig", "frames 2");
        Vector3 pos = platte.position;
        host.Run("click " + Bauen + "ButtonBatch", "click " + Batch + "ButtonReset", "frames 10");
        Assert.Null(host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>(true));

        host.Run("click " + Batch + "ButtonStepForward", "frames 2");
        Transform neu = host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>(true).transform;
        Assert.Equal(pos, neu.position);
        Assert.Equal(40f, neu.localScale.x, 3);
    }

    // Job 3: a plate picked by look docks a second plate beside it; the plate menu moves, widens and
    // turns that one and turns the camera onto it.
    [Fact]
    public void PlateGetsANeighbourThatMovesResizesAndTurns()
    {
        Host host = ImBaumodus();
        Transform platte = NeuePlatte(host);
        host.Run("click " + Platte + "ButtonFertig", "frames 2", "click " + Bauen + "ButtonBauplatte", "click " + Auswahl + "ButtonSelect", "frames 2",
            "click InaktivierbareObjekte/UntermenueBauplatteBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteAndocken");
        RasterObjekte.Bauplatte[] platten = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>();
        Assert.Equal(2, platten.Length);
        Transform nachbar = platten[1].transform;
        Assert.Equal(20f, Vector3.Distance(platte.position, nachbar.position), 3);
        Assert.Equal(platte.position.y, nachbar.position.y, 3);

        Vector3 pos = nachbar.position;
        host.Run("click " + Platte + "GruppeHoch/ButtonHochVerschieben", "click " + Platte + "GruppeLinks/ButtonLinks+", "click " + Platte + "ButtonDrehen90");
        Assert.Equal(pos.y + 20f, nachbar.position.y, 3);
        Assert.Equal(40f, nachbar.localScale.x, 3);
        Assert.Equal(90f, nachbar.eulerAngles.y, 2);
        host.Run("click " + Platte + "GruppeRunter/ButtonRunterKameraDrehen");
        Transform kamera = host.Find("Stillstandskamera").transform;
        Assert.Equal(nachbar.position.x, kamera.position.x, 2);
        Assert.True(kamera.position.y > nachbar.position.y + 50f);
    }
}
