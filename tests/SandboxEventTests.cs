// Events and keys and the two-way links: a lamp on a plate gets an event
// ("off") and a key from the event control menu; event and lamp link each other; the direct control
// fires the key; after a reset the batch replay rebuilds lamp, event and key.
using UnityEngine;
using Xunit;

public class SandboxEventTests
{
    const string Platte = "InaktivierbareObjekte/UntermenueBauplatteObjektBearbeiten/VerschiebbarerBereich/";
    const string Objekt = "InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/";
    const string Steuerung = "InaktivierbareObjekte/MenueEventsteuerung/VerschiebbarerBereich/";
    const string LampenMenue = "InaktivierbareObjekte/MenueLampe/VerschiebbarerBereich/";
    const string Events = "InstObjekte/ObjekteEventsteuerung/";

    [Fact]
    public void LampEventAndKeyAreDefinedLinkedAndReplayed()
    {
        // a plate ahead of the camera; its object menu places a lamp on it
        Host h = Sandbox.Baumodus();
        h.Run("click " + Sandbox.Bauen + "ButtonBauplatte", "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 2",
            "click InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/ButtonFertig", "frames 2", "mouse 100 100 1", "mouse 100 100 0",
            "click " + Objekt + "GruppeVertikal/ButtonBauplatte", "click " + Platte + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu",
            "click " + Platte + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonLampeNeu", "frames 2", "click " + LampenMenue + "ButtonMenueSchliessen");
        Lampe lampe = h.Find("InstObjekte/Bauplatte2/Lampe1").GetComponent<Lampe>();

        // free the mouse, rise to the lamp's height, pick it and open the event control from its object menu
        float hoch = h.Find("InstObjekte/Bauplatte2/Lampe1/Lampe1/Sphere").transform.position.y - h.Find("Stillstandskamera").transform.position.y;
        h.Run("click " + Objekt + "ButtonMouseRel", "frames 1", "key LeftShift+UpArrow " + Mathf.RoundToInt(hoch * 20f), "mouse 100 100 1", "mouse 100 100 0",
            "click " + Objekt + "GruppeVertikal/ButtonEventsteuerung", "frames 1");
        Assert.True(h.Find("InaktivierbareObjekte/MenueEventsteuerung").activeSelf);

        // a new event on the lamp: the lamp menu records "off"; then a key for it
        h.Run("set " + Steuerung + "GruppeAuswahl/DropdownLampenauswahl 1", "click " + Steuerung + "ButtonEventNeu", "click " + Steuerung + "ButtonEventNeu/GruppeEventart/ButtonEventSel",
            "set " + LampenMenue + "ToggleAus true", "click " + LampenMenue + "ButtonMenueSchliessen", "click " + Steuerung + "ButtonKeyNeu", "frames 1");
        Event ereignis = h.Get<Event>(Events + "Events/Event1");
        Assert.Equal(Lampe.StModus.aus, ereignis.myDatensatz.myEventdatensatz.myLampendatensatz.lModus);
        Assert.Equal(Lampe.StModus.an, lampe.myModus); // the lamp itself is back as it was
        Assert.NotNull(h.Find(Events + "Keys/Key1"));
        Assert.Equal(lampe.gameObject, ereignis.GetComponent<LLink>().getLinkObject(0));
        Assert.Equal(ereignis.gameObject, lampe.GetComponent<LLink>().getLinkObject(0));

        // the event is changed: the lamp menu now records "sporadic"
        h.Run("set " + Steuerung + "GruppeAuswahl/DropdownEvents 1", "click " + Steuerung + "ButtonAendern",
            "set " + LampenMenue + "ToggleSporadisch true", "click " + LampenMenue + "ButtonMenueSchliessen", "frames 1");
        Assert.Equal(Lampe.StModus.sporadisch, ereignis.myDatensatz.myEventdatensatz.myLampendatensatz.lModus);
        Assert.Equal(Lampe.StModus.an, lampe.myModus);

        // the direct control fires the key: its event switches the lamp to sporadic
        // (the window's number goes on from the last one a test left open: the counter is static)
        h.Run("click " + Steuerung + "ButtonDirektsteuerungAn", "frames 1");
        string direkt = Events + h.Find(Events.TrimEnd('/')).GetComponentInChildren<Direktsteuerung>().name + "/MenueDirektsteuerung/VerschiebbarerBereich/";
        h.Run("set " + direkt + "ToggleTypKeys true", "click \"" + direkt + "GruppeAuswahl/Scroll View/Viewport/Content/Keys/GruppeKey1/Key1Ausloesen\"", "frames 1");
        Assert.Equal(Lampe.StModus.sporadisch, lampe.myModus);
        // its lamp list shows the lamp's event with its button
        string liste = direkt + "GruppeAuswahl/Scroll View/Viewport/Content/";
        h.Run("set " + direkt + "ToggleTypLampe true");
        Assert.False(h.Find(liste + "TextKeineLampenEv").activeSelf);
        Assert.Equal("Event1\nauslösen", Sandbox.Text(h, liste + "Lampe1/Lampenevent Event1/Button Event1/Text"));

        // reset and replay: plate, lamp, event, key, event change
        h.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonReset", "frames 10");
        Assert.Null(h.Find(Events + "Events/Event1"));
        for (int i = 0; i < 5; i++) h.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 3");
        Assert.Equal(Lampe.StModus.sporadisch, h.Get<Event>(Events + "Events/Event1").myDatensatz.myEventdatensatz.myLampendatensatz.lModus);
        Assert.NotNull(h.Find("InstObjekte/Bauplatte2/Lampe1"));
        Assert.NotNull(h.Find(Events + "Keys/Key1"));
    }
}
