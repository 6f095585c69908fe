// The follow camera (issue 3, job 8): the object menu's camera toggle hands the picked object to the
// Haftkamera, which orbits it; its keys and menu set the distance, "Fertig" returns to the build camera.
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

    class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        readonly float eps;
        public Vec(float eps) { this.eps = eps; }
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < eps; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
