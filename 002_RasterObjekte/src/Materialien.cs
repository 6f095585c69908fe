/*
 * Stores Material references set in the Unity inspector, one public field per named look; the
 * class itself has no logic.
 */
using UnityEngine;

public class Materialien : MonoBehaviour
{

    public Material holz;
    public Material leinen;
    public Material stein;
    public Material gras;
    public Material weiss;
    public Material schwarz;
    public Material rot;
    public Material gelb;
    public Material gruen;
    public Material rosa;
    public Material blau;
    public Material transparent;
    public Material linienShader;

    public Material CursorGruen;
    public Material CursorRot;

    public Material durchsichtig;
}
