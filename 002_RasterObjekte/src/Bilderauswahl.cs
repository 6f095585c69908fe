/*
 * Declares GOTyp, which pairs a GameObject with a StandTyp, and Bilderauswahl, a component that
 * only holds public sprite fields Unity exposes in the Inspector.
 */
using UnityEngine;

public class GOTyp
{
    public GameObject myGO;
    public StandTyp myTyp;
}

public class Bilderauswahl : MonoBehaviour
{
    public Sprite BildSchwarz;
    public Sprite BildRot;
    public Sprite BildOrange;
    public Sprite BildGruen;
    public Sprite BildBlau;
    public Sprite BildWeiss;
    public Sprite BildLila;
    public Sprite BildGeradeGruen;
    public Sprite BildBogenGruen;
    public Sprite BildFahrwegGelb;
    public Sprite BildFahrwegOrange;
}
