// A plate's fall, coupled wagons on their springs, the copy tool with nothing picked; bodies meeting
// (a braking train, a plate on a plate); through the start's commands.
using UnityEngine;
using Xunit;

public class SandboxPhysikTests
{
    const string Menues = "InaktivierbareObjekte/";
    const string Platte = Menues + "MenueBauplatte/VerschiebbarerBereichBPL/";

    // Grid 10 (Raster- three times), a plate, done; a second plate raised twice, a click a frame,
    // and gravity on: the raised plate falls.
    [Fact]
    public void PlateRaisedOnTheTenGridFallsWhenGravityIsSwitchedOn()
    {
        Host host = new Host("SzeneMinimiert");
        string auswahl = "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/";
        string platte = "click " + Menues + "MenueBauen/Verschiebebereich/ButtonBauplatte";
        host.Run("frames 1500", "click " + Menues + "MenueHauptmenue/ButtonBauen", "frames 1", platte, "frames 1",
            auswahl + "ButtonRaster-", "frames 1", auswahl + "ButtonRaster-", "frames 1", auswahl + "ButtonRaster-", "frames 1",
            auswahl + "ButtonNeu", "frames 2", "click " + Platte + "ButtonFertig", "frames 2", platte, "frames 100", auswahl + "ButtonNeu", "frames 2",
            "click " + Platte + "GruppeHoch/ButtonHochVerschieben", "frames 2", "click " + Platte + "GruppeHoch/ButtonHochVerschieben", "frames 2");
        Transform bauplatte = host.Find("InstObjekte/Bauplatte3").transform;
        float y = bauplatte.position.y;
        string output = host.Run("set " + Platte + "GravitationEin true", "frames 60");

        Assert.DoesNotContain("exception:", output);
        Assert.True(bauplatte.position.y < y - 1f);
        Assert.NotNull(bauplatte.GetComponent<Rigidbody>());
    }

    // Eisenbahn1 with its four signals green: the train put on runs, the wagon pulled on its
    // spring; at the line's end, its buffer stop taken away, the loco falls, the spring is torn
    // (OnJointBreak) and the loco lets the wagon go (ungewollteZugtrennung).
    [Fact]
    public void CoupledWagonIsPulledAndTornOffWhenTheLocoFallsFromTheLine()
    {
        Host h = SandboxSzenarienTests.Szenario(4, 100);
        string m = "Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1/VerschiebbarerBereich/MenueGross/";
        h.Run("click " + m + "Streckenabbild/ButtonSignal1a", "click " + m + "Streckenabbild/ButtonSignal1b", "click " + m + "Streckenabbild/ButtonSignal2a",
            "click " + m + "Streckenabbild/ButtonSignal2b", "click " + m + "ButtonZugAufsetzen", "frames 1200");
        Lok lok = h.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Wagen wagen = h.Get<Wagen>("InstObjekte/SchienenNetz1/Zug1/Wagen100");
        Assert.Same(wagen.gameObject, lok.wagenHinten);
        Vector3 p = wagen.transform.position;
        h.Find("InstObjekte/SchienenNetz1/Schiene117").SetActive(false);

        h.Run("click " + m + "GruppeSteuerung/ButtonStart", "frames 300");
        Assert.True(Vector3.Distance(p, wagen.transform.position) > 10f);
        Assert.True(Vector3.Distance(lok.transform.position, wagen.transform.position) < 25f);

        string output = h.Run("frames 1800");
        Assert.DoesNotContain("exception:", output);
        Assert.True(lok.transform.position.y < 260f);
        Assert.Null(wagen.transform.Find("Puffer/PufferVorne").GetComponent<SpringJoint>());
        Assert.False(wagen.gekuppeltVorne);
        Assert.Null(lok.wagenHinten);
    }

    // Eisenbahn1's train started, then stopped: the loco brakes, the wagon runs onto its
    // buffers and stays coupled behind it (buffers touching, the centres 20.7 apart).
    [Fact]
    public void BrakingTrainKeepsItsWagonCoupledBehindTheLoco()
    {
        Host h = SandboxSzenarienTests.Szenario(4, 100);
        string start = "click Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1/VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonStart";
        h.Run("click Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1/VerschiebbarerBereich/MenueGross/ButtonZugAufsetzen", "frames 1200", start, "frames 150", start);
        string output = h.Run("frames 600");
        Transform lok = h.Find("InstObjekte/SchienenNetz1/Zug1/Lok1").transform;
        Transform wagen = h.Find("InstObjekte/SchienenNetz1/Zug1/Wagen100").transform;

        Assert.DoesNotContain("exception:", output);
        // the loco runs along its local -x
        Assert.InRange(lok.InverseTransformPoint(wagen.position).x, 20.5f, 25f);
        Assert.NotNull(wagen.Find("Puffer/PufferVorne").GetComponent<SpringJoint>());
    }

    // Two plates, the second a floor higher, then gravity on in the settings: both fall to
    // the ground, and the second comes to rest on the first (the plates are 10 thick).
    [Fact]
    public void PlateFallingOntoAFallenPlateRestsOnIt()
    {
        Host host = new Host("SzeneMinimiert");
        string platte = "click " + Menues + "MenueBauen/Verschiebebereich/ButtonBauplatte";
        string neu = "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu";
        host.Run("frames 1500", "click " + Menues + "MenueHauptmenue/ButtonBauen", "frames 1", platte, neu, "frames 2",
            "click " + Platte + "ButtonFertig", "frames 2", platte, "frames 100", neu, "frames 2",
            "click " + Platte + "GruppeHoch/ButtonHochVerschieben", "frames 2", "click " + Platte + "ButtonFertig", "frames 2",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonEinstellungen", "frames 2",
            "set " + Menues + "MenueEinstellungen/VerschiebbarerBereich/GruppeGravitation/GrEin true");
        string output = host.Run("frames 3600");
        float unten = host.Find("InstObjekte/Bauplatte2").transform.position.y, oben = host.Find("InstObjekte/Bauplatte3").transform.position.y;

        Assert.DoesNotContain("exception:", output);
        Assert.True(unten < 10f);
        Assert.InRange(oben - unten, 9.5f, 10.5f);
    }

    // The copy tool picking nothing (its line of sight on the ground), then moved left and done:
    // nothing is written, and the tool closes. Picking nothing again, its "Kopieren" takes no click
    // (no copy menu opens), and the build menu's "Kopieren" closes the tool.
    [Fact]
    public void CopyToolWithNothingPickedMovesNothingAndCloses()
    {
        Host host = SandboxBauTests.Bauen();
        string kopieren = Menues + "MenueKopieren/VerschiebbarerBereich/", aus = "click " + Menues + "UntermenueKopierenAuswaehlen/VerschiebbarerBereich/";
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2", aus + "ButtonSelect", "frames 2",
            aus + "ButtonVerschieben", "frames 2", "click " + kopieren + "GruppeLinks/ButtonLinksVerschieben", "click " + kopieren + "ButtonFertig", "frames 5");
        Assert.DoesNotContain("exception:", output);
        Assert.False(host.Find(Menues + "MenueKopieren").activeSelf);

        output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2", aus + "ButtonSelect", "frames 2", aus + "ButtonKopieren", "frames 2");
        Assert.Contains("ButtonKopieren' reached no handler", output);
        Assert.False(host.Find(Menues + "MenueKopieren").activeSelf);
        output += host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Assert.False(host.Find(Menues + "UntermenueKopierenAuswaehlen").activeSelf);
    }
}
