// The sandbox's building part, second half: bombs and the clean-up after their explosion,
// a bomb on an event, the wall's level of detail, the scenario Tuerme1 and the light, sky and speed
// instruments, through the build camera's menus as a user works them.
using System.IO;
using UnityEngine;
using Xunit;

public class SandboxBombenTests
{
    const string Menues = "InaktivierbareObjekte/";

    // Collapse and clean-up: a bomb at the pointer on a new wall frees the stones near it; once
    // they rest, the wall's watch takes their bodies away again.
    [Fact]
    public void BombFiredAtAWallBreaksItAndTheRestingStonesLoseTheirBodies()
    {
        Host host = SandboxBauTests.Bauen();
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonMauerBauen", "frames 2",
            "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 5",
            "click " + Menues + "MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 120");
        output += SandboxBauTests.Anwaehlen(host, 5);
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

    // A bomb fired now beside a small house also hits its foundation, the house's base,
    // which stays; the stones near it get bodies (held between the floor and the stones and ceiling
    // above them, they push up in vain). Build mode's editing lock keeps the house's watch off, so the
    // bodies stay.
    [Fact]
    public void BombFiredAtAHouseInBuildModeBreaksItsWalls()
    {
        Host host = SandboxBauTests.Bauen();
        string haus = Menues + "MenueHaus/VerschiebbarerBereichHaus/";
        string output = SandboxBauTests.HausAnfangen(host) + host.Run("set " + haus + "GruppeLaenge/InputField 20",
            "set " + haus + "GruppeBreite/InputField 20", "click " + haus + "ButtonFertig", "frames 150");
        output += SandboxBauTests.Anwaehlen(host, 3);
        RasterObjekte.Wuerfel2[] steine = host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage1/Waende").GetComponentsInChildren<RasterObjekte.Wuerfel2>();
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/ButtonZeiger", "frames 2",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonAktoren", "frames 2",
            "click " + Menues + "UntermenueAktoren/VerschiebbarerBereich/ButtonBombe", "frames 3",
            "click " + Menues + "MenueBombe/VerschiebbarerBereich/ButtonBombeVerzoegert", "frames 400");
        System.Func<int> steineMitKoerper = () => System.Array.FindAll(steine, w => w != null && w.GetComponent<Rigidbody>() != null).Length;

        Assert.Contains("Fundament: Name: BauplatteFundament in Explosion", output);
        Assert.NotEqual(0, steineMitKoerper());

        output += host.Run("frames 2000");
        Assert.DoesNotContain("exception:", output);
        Assert.NotEqual(0, steineMitKoerper());
    }

    // A bomb for later: bound to a new event, which keeps its place, force and type; the bomb
    // waits (fired by the event, see Tuerme1).
    [Fact]
    public void BombBoundToAnEventWaitsAndTheEventKeepsItsData()
    {
        Host host = SandboxBauTests.Bauen();
        string bombe = Menues + "MenueBombe/VerschiebbarerBereich/";
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonAktoren", "frames 2",
            "click " + Menues + "UntermenueAktoren/VerschiebbarerBereich/ButtonBombe", "frames 3",
            "set " + bombe + "GruppeSprengkraft/SliderSprengkraft 4", "click " + bombe + "GruppeVerschieben/ButtonNord",
            "click " + bombe + "ButtonBombeEvent", "click " + bombe + "ButtonFertig", "frames 400");

        Assert.DoesNotContain("exception:", output);
        Transform b = host.Find("InstObjekte/ObjekteEventsteuerung/Bomben/Bombe1").transform; // still there after 6 s
        DatensatzEventBombe daten = host.Get<Event>("InstObjekte/ObjekteEventsteuerung/Events/Event1").myDatensatz.myEventdatensatz.myBombendatensatz;
        Assert.Equal(b.position, daten.pos);
        Assert.Equal(4f, daten.fSprengkraft);
        Assert.Equal(bombenTyp.ev, daten.myTyp);
        Assert.False(host.Find(Menues + "MenueBombe").activeSelf);
    }

    // The wall's level of detail: a narrow wall, moved 120 away (north) out of every other camera's
    // sight; looked away from it is one joined, solid box, looked at again (near) its stones.
    [Fact]
    public void WallShowsItsStonesNearTheCameraAndOneBoxWhenOutOfSight()
    {
        Host host = SandboxBauTests.Bauen();
        string wand = Menues + "MenueWand/VerschiebbarerBereichWand/";
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonMauerBauen", "frames 2",
            "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 5", "set " + wand + "GruppeBreite/InputField 4",
            string.Join("\n", System.Linq.Enumerable.Repeat("click " + wand + "GruppeVorne/ButtonVorneVerschieben", 12)),
            "click " + wand + "ButtonFertig", "frames 120");
        Transform rohbau = host.Find("InstObjekte/Wand2/WandRohbau2").transform;
        GameObject stein = rohbau.Find("Wuerfel_1").gameObject;
        MeshRenderer box = rohbau.Find("LOD1Wand").GetComponent<MeshRenderer>();
        Assert.True(stein.activeSelf);
        Assert.Equal("durchsichtig", box.sharedMaterial.name);

        output += host.Run("axis Mouse X 36", "frames 1", "axis Mouse X 0", "frames 2"); // turned round
        Assert.False(stein.activeSelf);
        Assert.Equal("weiss", box.sharedMaterial.name);
        Assert.True(box.GetComponent<BoxCollider>().enabled); // the box stands solid for the stones
        output += host.Run("axis Mouse X 36", "frames 1", "axis Mouse X 0", "frames 3"); // and back
        Assert.DoesNotContain("exception:", output);
        Assert.True(stein.activeSelf);
        Assert.False(box.GetComponent<BoxCollider>().enabled);
    }

    // Scenario Tuerme1 (remembered in Szenario.txt): speed up, go to tower 1, fire its bomb
    // on its event (a second press only tells it is gone), then let the plate fall.
    [Fact]
    public void Tuerme1FiresTheBombOfATowerOnItsEventAndDropsThePlate()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 12));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "Szenario.txt"), "KreativesChaos/Tuerme1");
        Host h = new Host("SzeneMinimiert", dir);
        string gross = "Szenarios/KreativesChaos/Tuerme1/MenueTuerme1/VerschiebbarerBereich/MenueGross/";
        string output = h.Run("frames 20", "set " + gross + "ToggleTime true", "click " + gross + "GruppeZeit/ButtonPlus",
            "click " + gross + "GruppeTurm1/ButtonTurm", "frames 2");
        Assert.Equal(1.5f, Time.timeScale); // speed +
        Assert.Equal("1.5", Sandbox.Text(h, gross + "GruppeZeit/InputField/Placeholder"));
        Assert.InRange(h.Find("Stillstandskamera").transform.position.x, -1280f, -1180f); // at tower 1's camera stop
        Assert.Equal("Bombe zünden", Sandbox.Text(h, gross + "GruppeTurm1/ButtonTurm/Text"));

        output += h.Run("click " + gross + "GruppeTurm1/ButtonTurm", "frames 300",
            "click " + gross + "GruppeTurm1/ButtonTurm", "click " + gross + "ButtonFallen", "frames 2");
        Assert.Equal("Bombe schon gezündet. Bitte erst zurücksetzen", h.Get<MBScript>("InaktivierbareObjekte/MessageBoxUI").text);
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("gezündet", Sandbox.Text(h, gross + "GruppeTurm1/ButtonTurm/Text"));
        Assert.Null(h.Find("InstObjekte/ObjekteEventsteuerung/Bomben/Bombe1"));
        Assert.NotNull(h.Find("InstObjekte/ObjekteEventsteuerung/Bomben/Bombe2"));
        Assert.NotEmpty(h.Find("InstObjekte/Wand2").GetComponentsInChildren<Rigidbody>());
        Assert.Empty(h.Find("InstObjekte/Wand4").GetComponentsInChildren<Rigidbody>());
        Assert.True(h.Find("InstObjekte/Bauplatte2").GetComponent<Rigidbody>().useGravity);
    }

    // The instruments: the plane's speed bar while taking off; the light setting dims the sun
    // and the area light and picks the night sky.
    [Fact]
    public void LightSettingDimsTheSunAndPicksTheNightSkyAndTheSpeedBarsMove()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 300"); // taking off
        Assert.NotEqual(0f, host.Find("Oberflieger/Instrument/Cylinderz").transform.localScale.y);

        string einst = Menues + "MenueEinstellungen/VerschiebbarerBereich/";
        string output = host.Run("frames 2700", "click " + Menues + "MenueHauptmenue/ButtonBauen", "frames 5",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonEinstellungen", "click " + einst + "ButtonLicht",
            "set " + einst + "ButtonLicht/SliderLight 0.02", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal(0.06f, host.Find("Stillstandskamera/Directional Light").GetComponent<Light>().intensity, 3);
        Assert.Equal("SkyNightStarry", RenderSettings.skybox.name);
        Assert.Equal(0.002f, host.Find("Area Light").GetComponent<Light>().intensity, 4);
    }
}
