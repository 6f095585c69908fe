using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchS5
{
    readonly ITestOutputHelper o; public ScratchS5(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Bremsen()
    {
        Host host = new Host("SzeneMinimiert");
        string s = host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        DalvoZo d = host.Get<DalvoZo>("Stillstandskamera");
        d.transform.position = new Vector3(0, 20, 0);
        d.transform.rotation = Quaternion.identity;
        d.schienenSystemNeu(Object.Instantiate(host.Find("Vorlagen/EmptySchiene")), RasterObjekte.schieneTyp.gerade, false);
        string r = "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus";
        host.Run("frames 5", "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen", "frames 2");
        for (int i = 0; i < 8; i++) host.Run(r, "frames 3");
        host.Run("click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonSignalVorwaerts", "frames 3");
        GameObject zug = Object.Instantiate(host.Find("Vorlagen/Zug"));
        zug.GetComponent<Zug>().enabled = true;
        zug.GetComponent<Zug>().schienenNetz = host.Find("InstObjekte/SchienenNetz1");
        zug.SetActive(true);
        host.Run("frames 2", "click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60");
        d.OnButtonFahrenPressed();
        string z = "InaktivierbareObjekte/MenueZugsteuerung/VerschiebbarerBereich/";
        s += host.Run("frames 2", "click " + z + "ButtonList", "set " + z + "DropdownLoks 1", "set " + z + "GruppeBremseFahrtrichtung/Feststellbremse false", "set " + z + "AutomatikEin true", "frames 2", "set " + z + "AutomatikEin true", "frames 2");
        Lok lk = host.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Signal sig = host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        sig.OnButtonGruenPressed();
        for (int i = 0; i < 24; i++) { host.Run("frames 60"); s += "\nPOS " + lk.transform.position + " v " + lk.getSpeed(); if (i == 1) { sig.OnButtonRotPressed(); s += " ROT"; } }
        s += "\nSIG " + host.Find("InstObjekte/ObjekteEventsteuerung/Signale/Signal1").transform.position + " " + host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1").myStatus;
        foreach (Block b in host.Find("InstObjekte/SchienenNetz1/Bloecke").GetComponentsInChildren<Block>()) s += "\nBLOCK " + b.name + " sv=" + b.mySignalVorne + " sh=" + b.mySignalHinten;
        o.WriteLine(s);
    }
}
