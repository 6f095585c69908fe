// The sandbox's building part, second half (issue 6): plants, bombs and their explosion, the wall's
// level of detail, the scenarios Beleuchtung1 and Tuerme1 and the instruments, through the build
// camera's menus as a user works them.
using UnityEngine;
using Xunit;

public class SandboxBombenTests
{
    const string Menues = "InaktivierbareObjekte/";

    // Build mode with a wall in front of the camera (build menu → wall → new → finish).
    static Host MitWand()
    {
        Host host = SandboxBauTests.Bauen();
        host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonMauerBauen", "frames 2",
            "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 5",
            "click " + Menues + "MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 120");
        return host;
    }

    [Fact]
    public void TreeFromTheReadyMadeMenuStandsOnTheGround()
    {
        Host host = SandboxBauTests.Bauen();
        string pflanzen = Menues + "UntermenueFertigbau/VerschiebbarerBereich/ButtonPflanzen";
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonFertigbau", "frames 2",
            "click " + pflanzen, "frames 2",
            "click " + pflanzen + "/PflanzenUebersicht/VerschiebbarerBereichPflanzen/ButtonBaum1", "frames 3");

        Assert.DoesNotContain("exception:", output);
        Transform baum = host.Find("InstObjekte/Pflanzen/Baeume/Baum1").transform;
        Assert.Equal(4f, baum.position.y, 2); // half its height above the ground
        Assert.NotNull(baum.GetComponent<iDscript>()); // its step is in the log
        Assert.False(host.Find(pflanzen + "/PflanzenUebersicht").activeSelf);
    }

    [Fact]
    public void BombFiredAtAWallBreaksItAndTheRestingStonesLoseTheirBodies()
    {
        Host host = MitWand();
        string output = SandboxBauTests.Anwaehlen(host, 5);
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/ButtonZeiger", "frames 2",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonAktoren", "frames 2",
            "click " + Menues + "UntermenueAktoren/VerschiebbarerBereich/ButtonBombe", "frames 3",
            "click " + Menues + "MenueBombe/VerschiebbarerBereich/ButtonBombeVerzoegert", "frames 400");
        Transform rohbau = host.Find("InstObjekte/Wand2/WandRohbau2").transform;

        Assert.DoesNotContain("exception:", output);
        Assert.Null(rohbau.Find("LOD1Wand"));
        Assert.NotEmpty(rohbau.GetComponentsInChildren<Rigidbody>());

        output = host.Run("frames 1500");
        Assert.DoesNotContain("exception:", output);
        Assert.Empty(rohbau.GetComponentsInChildren<Rigidbody>());
    }
}
