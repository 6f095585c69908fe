// The build camera: keys move and zoom it, F1 brings the build menu back, a right click
// picks what it looks at and a left click opens the object menu for it; the build menu quits.
using UnityEngine;
using UnityStub;
using Xunit;

public class SandboxKameraTests
{
    [Fact]
    public void BuildCameraMovesZoomsPicksAndQuits()
    {
        Host h = Sandbox.Baumodus();
        Transform cam = h.Find("Stillstandskamera").transform;
        Vector3 p0 = cam.position;
        float fov0 = cam.GetComponent<Camera>().fieldOfView;

        h.Run("key UpArrow 30");
        Assert.True((cam.position - p0).magnitude > 1f);
        Assert.Equal(p0.y, cam.position.y, 2);
        h.Run("key LeftShift+UpArrow 30");
        Assert.True(cam.position.y > p0.y + 1f);
        h.Run("key Equals 30");
        Assert.Equal(fov0 - 3f, cam.GetComponent<Camera>().fieldOfView, 1);

        h.Run("click " + Sandbox.Bauen + "ButtonAusblenden", "frames 1");
        Assert.False(h.Find("InaktivierbareObjekte/MenueBauen").activeSelf);
        h.Run("key F1");
        Assert.True(h.Find("InaktivierbareObjekte/MenueBauen").activeSelf);

        // turn round and look down onto the ground, pick it (right), open its object menu (left)
        h.Run("axis Mouse X 36", "axis Mouse Y -3", "frames 1", "axis Mouse X 0", "axis Mouse Y 0", "mouse 100 100 1", "mouse 100 100 0");
        Assert.True(h.Find("InaktivierbareObjekte/ObjektMenue").activeSelf);
        Assert.Equal("Terrain", Sandbox.Text(h, "InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt"));

        h.Run("click " + Sandbox.Bauen + "ButtonBeenden");
        Assert.True(Engine.QuitRequested);
    }
}
