// The follow camera and the two-way links (issue 3, job 8): the object menu's camera toggle hands a
// picked plate to the Haftkamera, which backs off, takes its keys and returns to the build camera;
// the links of a house are kept in both directions when a storey moves the roof up.
using UnityEngine;
using Xunit;

public class SandboxHaftkameraTests
{
    const string Haft = "InaktivierbareObjekte/MenueHaftkamera/VerschiebbarerBereich/";
    const string Toggle = "InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/ToggleKamera";

    [Fact]
    public void FollowCameraBacksOffTakesEveryKeyAndReturns()
    {
        Host h = Sandbox.Baumodus();
        string a = "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonRaster-";
        // a plate on a grid of 5; the camera then looks at it from the side: a look one degree up
        // picks it (right click) and opens its object menu (left), whose camera toggle goes off
        h.Run("click " + Sandbox.Bauen + "ButtonBauplatte", a, a, a, a, "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu",
            "frames 2", "click InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/ButtonFertig", "frames 2",
            "axis Mouse Y 0.2", "frames 1", "axis Mouse Y 0", "mouse 100 100 1", "mouse 100 100 0",
            "set " + Toggle + " false", "frames 600");
        Transform haft = h.Find("Haftkamera").transform, platte = h.Find("InstObjekte/Bauplatte2").transform;
        Transform bau = h.Find("Stillstandskamera").transform;
        Assert.True(h.Find("InaktivierbareObjekte/MenueHaftkamera").activeSelf);
        Assert.Equal(50f * Mathf.Sqrt(2f), Vector3.Distance(haft.position, platte.position), 2); // 50 out, 50 up
        Assert.True(Vector3.Dot(haft.forward, (platte.position - haft.position).normalized) > 0.999f);

        // "Vor" comes 5 nearer; each press of the down arrow goes 5 back (six presses, one of them in
        // a frame without a fixed step), the build camera stays
        Vector3 p = bau.position;
        string d = "key DownArrow";
        h.Run("click " + Haft + "GruppePosition/ButtonVor", d, "frames 1", d, "frames 1", d, "frames 2", d, "frames 1", d, "frames 1", d);
        Assert.Equal(75f, h.Get<Haftkamera>("Haftkamera").fAbstand);
        Assert.Equal(p, bau.position);

        h.Run("key RightArrow", "frames 1");
        Assert.NotNull(platte.GetComponent<Rigidbody>());
        Assert.Equal("Das selektierte Objekt hatte keinen Rigidbody. Er wurde ergänzt.", h.Get<MBScript>("InaktivierbareObjekte/MessageBoxUI").text);

        h.Run("key Escape", "frames 1", "key UpArrow 10");
        Assert.False(haft.gameObject.activeSelf);
        Assert.False(h.Find("InaktivierbareObjekte/MenueHaftkamera").activeSelf);
        Assert.NotEqual(p, bau.position);

        // the toggle on and off again: the follow camera is back and the build camera locked again
        p = bau.position;
        h.Run("set " + Toggle + " true", "set " + Toggle + " false", "frames 1", "key UpArrow 10");
        Assert.True(haft.gameObject.activeSelf);
        Assert.Equal(p, bau.position);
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
}
