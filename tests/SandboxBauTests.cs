// The sandbox's building part (issue 6): houses, walls, roofs, storeys, plants, groups, bombs and the
// Inaktiv registry, each through the build camera's menus as a user works them.
using UnityEngine;
using Xunit;

public class SandboxBauTests
{
    const string Menues = "InaktivierbareObjekte/";
    const string HausMenue = Menues + "MenueHaus/VerschiebbarerBereichHaus/";

    // Boot, take off (the main menu comes once the plane flies level), then "Bauen": the build camera.
    internal static Host Bauen()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 3000", "click " + Menues + "MenueHauptmenue/ButtonBauen", "frames 5");
        return host;
    }

    // Build menu → ready-made → houses → house 1: the house menu opens.
    internal static string HausAnfangen(Host host)
    {
        string fertigbau = Menues + "UntermenueFertigbau/VerschiebbarerBereich/ButtonHaeuser";
        return host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonFertigbau", "frames 2",
            "click " + fertigbau, "frames 2",
            "click " + fertigbau + "/HaeuserUebersicht/VerschiebbarerBereichHaeuser/ButtonHaus1", "frames 3");
    }

    [Fact]
    public void HouseMenuBuildsStoreysWallsCeilingsAndRoof()
    {
        Host host = Bauen();
        string output = HausAnfangen(host);
        output += host.Run("click " + HausMenue + "GruppeEtagen/ButtonEtagen+", "click " + HausMenue + "ButtonFertig", "frames 120");

        Assert.DoesNotContain("exception:", output);
        Assert.Equal(4, host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage2/Waende").transform.childCount);
        Assert.NotNull(host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage2/Decke2/BauplatteDecke2"));
        Assert.NotNull(host.Find("InstObjekte/Haeuser/Haus1/Daecher/Dach1/Dachstuhl"));
        Assert.Null(host.Find("InstObjekte/Haeuser/___Haus1"));
    }

    [Fact]
    public void GravitySwitchGivesLooseSlabsABodyAndTakesItAway()
    {
        Host host = Bauen();
        HausAnfangen(host);
        string einst = Menues + "MenueEinstellungen/VerschiebbarerBereich/GruppeGravitation/GrEin";
        string decke = "InstObjekte/Haeuser/Haus1/Etagen/Etage1/Decke1/BauplatteDecke1";
        string output = host.Run("click " + HausMenue + "ButtonFertig", "frames 120",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonEinstellungen", "frames 2",
            "set " + einst + " true", "frames 2");

        Assert.NotNull(host.Find(decke).GetComponent<Rigidbody>());
        Assert.Equal("Gravitation Ein", host.Get<MBScript>(Menues + "MessageBoxUI").text);
        Assert.True(host.Get<Inaktiv>("InaktivierbareObjekte").isEnabled("MenueEinstellungen"));

        output += host.Run("set " + einst + " false", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Assert.Null(host.Find(decke).GetComponent<Rigidbody>());
        Assert.Equal("Gravitation Aus", host.Get<MBScript>(Menues + "MessageBoxUI").text);
    }
}
