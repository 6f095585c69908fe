using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchS5
{
    readonly ITestOutputHelper o; public ScratchS5(ITestOutputHelper o) { this.o = o; }
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void Netz(int k)
    {
        Host host = new Host("SzeneMinimiert");
        string s = host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        DalvoZo d = host.Get<DalvoZo>("Stillstandskamera");
        d.transform.position = new Vector3(0, 20, 0);
        d.transform.rotation = Quaternion.identity;
        d.schienenSystemNeu(Object.Instantiate(host.Find("Vorlagen/EmptySchiene")), RasterObjekte.schieneTyp.gerade, false);
        string r = "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus";
        string legen = "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen";
        string mehr = "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr";
        string offen = "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonAuswaehlenOffen";
        string weiche = "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonWeicheRechts";
        host.Run("frames 5", legen, "frames 2", r, "frames 3", r, "frames 3", mehr, "frames 3", weiche, "frames 3", legen, "frames 2", r, "frames 3", r, "frames 3",
          mehr, "frames 3", offen, "frames 3", offen, "frames 3", legen, "frames 2", r, "frames 3", r, "frames 3", mehr, "frames 3");
        host.Run(offen, "frames 3");
        host.Run(weiche, "frames 3", legen, "frames 2", r, "frames 3", r, "frames 3", mehr, "frames 3");
        for (int i = 0; i < k; i++) host.Run(offen, "frames 3");
        host.Run(legen, "frames 2", r, "frames 3");
        foreach (var st in host.Get<RasterObjekte.SchieneEmpty>("InstObjekte/SchienenNetz1").mySchienenliste) s += "\nSTRUCT " + st.Schiene.name + " H=" + (st.Herkunftsschiene == null ? "-" : st.Herkunftsschiene.Schiene.name) + " F1=" + (st.Folgeschiene1 == null ? "-" : st.Folgeschiene1.Schiene.name) + " F2=" + (st.Folgeschiene2 == null ? "-" : st.Folgeschiene2.Schiene.name) + " @" + st.Schiene.transform.position;
        foreach (Block b in host.Find("InstObjekte/SchienenNetz1/Bloecke").GetComponentsInChildren<Block>())
        { s += "\nBLOCK " + b.name + ":"; foreach (var bs in b.myBlockSchienen) s += " " + bs.mySchiene.name; }
        o.WriteLine(s);
    }
}
