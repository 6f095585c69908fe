using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchS5
{
    readonly ITestOutputHelper o; public ScratchS5(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Fahrweg()
    {
        Host host = new Host("SzeneMinimiert");
        string s = host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        DalvoZo d = host.Get<DalvoZo>("Stillstandskamera");
        d.transform.position = new Vector3(0, 20, 0);
        d.transform.rotation = Quaternion.identity;
        d.schienenSystemNeu(Object.Instantiate(host.Find("Vorlagen/EmptySchiene")), RasterObjekte.schieneTyp.gerade, false);
        string r = "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/";
        string legen = "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen";
        s += host.Run("frames 5", legen, "frames 2", r + "geradeaus", "frames 3", r + "geradeaus", "frames 3",
r + "geradeaus", "frames 3",
            "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr", "frames 3",
            "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonWeicheRechts", "frames 3",
            legen, "frames 2", r + "geradeaus", "frames 3", r + "geradeaus", "frames 3",
            "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr", "frames 3",
            "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonAuswaehlenOffen", "frames 3",
            "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonAuswaehlenOffen", "frames 3",
            legen, "frames 2", r + "geradeaus", "frames 3", r + "geradeaus", "frames 3",
             "show InstObjekte/SchienenNetz1/Schiene14");
        foreach (var st in host.Get<RasterObjekte.SchieneEmpty>("InstObjekte/SchienenNetz1").mySchienenliste) s += "\nSTRUCT " + st.Schiene.name + " H=" + (st.Herkunftsschiene == null ? "-" : st.Herkunftsschiene.Schiene.name) + " F1=" + (st.Folgeschiene1 == null ? "-" : st.Folgeschiene1.Schiene.name) + " F2=" + (st.Folgeschiene2 == null ? "-" : st.Folgeschiene2.Schiene.name) + " @" + st.Schiene.transform.position;
        foreach (Block b in host.Find("InstObjekte/SchienenNetz1/Bloecke").GetComponentsInChildren<Block>())
        { s += "\nBLOCK " + b.name + ":"; foreach (var bs in b.myBlockSchienen) s += " " + bs.mySchiene.name; }
        o.WriteLine(s);
    }
}
