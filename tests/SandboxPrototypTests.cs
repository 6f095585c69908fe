// The early camera scripts: arrow keys move the prototype's cameras, Escape opens their
// IMGUI menu; the lights read their brightness from MivevoErstesScript on the main camera.
using UnityEngine;
using UnityStub;
using Xunit;

public class SandboxPrototypTests
{
    [Fact]
    public void PrototypeCamerasMoveAndPauseMenuResumesOrQuits()
    {
        Host h = new Host("SzeneMinimiert");
        Transform erste = h.Find("Prototyp/Main Camera").transform, lampen = h.Find("Prototyp/Lampenkamera").transform;
        h.Run("frames 1", "key UpArrow 30");
        Assert.Equal(505f, erste.position.z, 2);
        Assert.Equal(20f, h.Get<Light>("Prototyp/Spot").intensity); // SpotScript reads fSpot of the main camera

        // Escape opens both menus; "Weiter" of the first camera returns to the start, that of the lamp camera keeps the pose
        h.Run("key Escape", "gui Weiter", "frames 1");
        Assert.Equal(500f, erste.position.z, 2);
        Assert.True(h.Get<MouseLook>("Prototyp/Main Camera").enabled);
        Assert.True(h.Get<MivevoLampenKamera>("Prototyp/Lampenkamera").menu);
        h.Run("gui Weiter", "frames 1");
        Assert.False(h.Get<MivevoLampenKamera>("Prototyp/Lampenkamera").menu);
        Assert.Equal(505f, lampen.position.z, 2);

        h.Run("key Escape", "gui Beenden", "frames 1");
        Assert.True(Engine.QuitRequested);
    }
}
