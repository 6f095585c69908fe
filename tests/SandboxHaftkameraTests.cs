// The follow camera: the object menu's camera toggle hands the picked object to the
// Haftkamera, which orbits it; its keys and menu set the distance, "Fertig" returns to the build camera.
// The two-way links of a house follow its roof up a storey.
using UnityEngine;
using Xunit;

public class SandboxHaftkameraTests
{
    const string Haft = "InaktivierbareObjekte/MenueHaftkamera/VerschiebbarerBereich/";

    [Fact]
    public void FollowCameraOrbitsThePickedPlateAndReturns()
    {
        Host h = Sandbox.Baumodus();
        // a new plate lies ahead of the build camera: pick it (right), open its object menu (left)
        h.Run("click " + Sandbox.Bauen + "ButtonBauplatte", "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 2",
            "click InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/ButtonFertig", "frames 2", "mouse 100 100 1", "mouse 100 100 0");
        Assert.Equal("Bauplatte2", Sandbox.Text(h, "InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt"));

        h.Run("set InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/ToggleKamera false", "frames 2");
        Haftkamera haft = h.Get<Haftkamera>("Oberflieger/Haftkamera");
        Assert.True(haft.isActiveAndEnabled);
        Transform platte = h.Find("InstObjekte/Bauplatte2").transform;
        h.Run("frames 60");
        Assert.Equal(platte.position, haft.transform.position + haft.transform.forward * Vector3.Distance(platte.position, haft.transform.position), new Vec(0.01f));

        h.Run("key UpArrow", "frames 1");
        Assert.Equal(45f, haft.fAbstand);
        h.Run("click " + Haft + "GruppePosition/ButtonZurueck", "click " + Haft + "GruppePosition/ButtonZurueck");
        Assert.Equal(55f, haft.fAbstand);

        h.Run("click " + Haft + "ButtonFertig", "frames 1");
        Assert.False(haft.gameObject.activeSelf);
        Assert.True(h.Find("Stillstandskamera").activeSelf);
        Assert.False(h.Find("InaktivierbareObjekte/MenueHaftkamera").activeSelf);
    }

    [Fact]
    public void EveryPressCountsAndEachStartLocksTheBuildCamera()
    {
        Host h = Sandbox.Baumodus();
        string toggle = "set InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/ToggleKamera ";
        h.Run("click " + Sandbox.Bauen + "ButtonBauplatte", "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 2",
            "click InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/ButtonFertig", "frames 2", "mouse 100 100 1", "mouse 100 100 0", toggle + "false", "frames 2");
        // six presses, one of them in a frame without a fixed step
        string d = "key DownArrow";
        h.Run(d, "frames 1", d, "frames 1", d, "frames 2", d, "frames 1", d, "frames 1", d);
        Assert.Equal(80f, h.Get<Haftkamera>("Oberflieger/Haftkamera").fAbstand);

        // back with Escape the build camera moves; started again, it is locked again
        Transform bau = h.Find("Stillstandskamera").transform;
        Vector3 p = bau.position;
        h.Run("key Escape", "frames 1", "key UpArrow 10");
        Assert.NotEqual(p, bau.position);
        p = bau.position;
        h.Run(toggle + "true", toggle + "false", "frames 1", "key UpArrow 10");
        Assert.True(h.Find("Oberflieger/Haftkamera").activeSelf);
        Assert.Equal(p, bau.position);
    }

    // In Kugelbahn1 the follow camera's menu is the second bottom-left menu, moved up and right:
    // closed and opened again, it stands where it stood at its first opening.
    [Fact]
    public void ReopenedMenuDoesNotDrift()
    {
        Host h = SandboxSzenarienTests.Szenario(3, 60);
        string folgen = "click Szenarios/Kugelbahn/Kugelbahn1/MenueKugelbahn1/VerschiebbarerBereich/MenueGross/ButtonKugelFolgen";
        h.Run(folgen, "frames 2");
        Transform menue = h.Find(Haft.TrimEnd('/')).transform;
        Vector3 p = menue.position;
        Assert.NotEqual(Vector3.zero, p);
        h.Run("click " + Haft + "ButtonFertig", "frames 2", folgen, "frames 2");
        Assert.Equal(p, menue.position);
    }

    [Fact]
    public void LinksStayTwoWayWhenASecondStoreyMovesTheRoofUp()
    {
        Host h = Sandbox.Baumodus();
        SandboxBauTests.HausAnfangen(h);
        string haus = "click InaktivierbareObjekte/MenueHaus/VerschiebbarerBereichHaus/";
        h.Run(haus + "GruppeEtagen/ButtonEtagen+", haus + "ButtonFertig", "frames 120");

        string decke2 = "InstObjekte/Haeuser/Haus1/Etagen/Etage2/Decke2/BauplatteDecke2";
        Assert.Equal(decke2, Assert.Single(h.Get<LLink>("InstObjekte/Haeuser/Haus1/Daecher/Dach1").linkListe).pfadNameZiel);
        Assert.Equal("InstObjekte/Haeuser/Haus1/Decken", Assert.Single(h.Get<LLink>("InstObjekte/Haeuser/Haus1/Etagen/Etage1/Decke1/BauplatteDecke1").linkListe).pfadNameZiel);
        // every link has its marker, and the target links back, marker to marker
        foreach (LLink l in h.Find("InstObjekte").GetComponentsInChildren<LLink>())
        {
            int marken = 0;
            for (int i = 0; i < l.transform.childCount; i++) if (l.transform.GetChild(i).GetComponent<GLink>() != null) marken++;
            Assert.Equal(l.linkListe.Count, marken);
            foreach (cLink c in l.linkListe)
            {
                cLink zurueck = GameObject.Find(c.pfadNameZiel).GetComponent<LLink>().linkListe.Find(x => x.pfadNameZiel == c.myPfad);
                Assert.NotNull(zurueck);
                Assert.Same(c.myGLinkTarget, zurueck.myGLinkTarget.myCLink.myGLinkTarget);
            }
        }
    }

    class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        readonly float eps;
        public Vec(float eps) { this.eps = eps; }
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < eps; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
