using System;
using UnityEngine;
using UnityEngine.UI;

// Alle Enums und Delegates
// ========================


// üblicherweise werden die enums von den Listen bei lTyp etc verwendet

// Richtungsangabe, Liste ausreichend, da die Richtungen nicht addiert werden müssen
// äußerer Atlas kann deshalb auch für lokale Richtungsangaben verwendet werden..

[Serializable]
public enum Richtung { none, Norden, Osten, Sueden, Westen }

// Nachrichtenbehandlung; (einige) Buttons und Klicks, bei denen es erforderlich ist,
// dass das Programm in einer Schleife hängt und auf Nachrichten wartet
// z.B. bei Klick auf Bauplatte oder Button
// In ObjektBedienung werden zumindest die Nachrichten in Warteschlange gelegt
// 13.10.2020 in Inaktiv

public enum inTyp { None, Menue, Camera, Lichtraumprofil, Material } // für Warteschlange in objektBedienung.cs

// Objekttypen: Die Liste reicht zum Filtern aus.
// Bei Abfragen, welcher Button gedrückt wurde, werden lokale Bezeichnungen verwendet
// Dopplungen sind nicht möglich 
[Serializable]
public enum lTyp
{
    /// <summary>
    /// Each object has exactly one type; the list is used for filtering.
    /// </summary>
    none, isAussenwand, isInnenwand, isNichtHausWand, isDecke, isFundament, isDach, isBaum, isStrauch, isBauplatte,
    isHaus, isDachteil, isTreppe, isLampe, isKugelgenerator, isSignal, isBombe, isEvent, isKey, isWeiche, isSignalAnzeige, isAnzeige,
    stehtAuf
}

public enum StandTyp { none, Wand, Pflanze, Kugelgenerator, Lampe }

// Material für Gen* Objekte
// die Zuordnung kann mit Malen.cs gewechselt werden.
public enum matTyp { none, Holz, Leinen, Stein, Gras, weiss, schwarz, rot, gelb, gruen, rosa, blau, transparent, linienShader, CursorGruen, CursorRot }


public enum GenMeshType { none, Rechteck, RechteckBeidseitig, Tuer, Fenster, Dachstuhl, Dach }

public enum myMenue
{ none, haus, gruppe, lampe, wuerfel, fenster, tuer, kugelgenerator, kugelgeneratoren, bauplatte, wand, aenderung, container, etage, dachteil, dach, pflanze, bombe,
    schiene, schienensystem, lok, lokteil, wagen, wagenteil, zug, signal, treppe, treppenstufe, gelaender }

public enum spStatus { Fliegen, Bauen, Fahren }

// Schrittebene (Level) eines Batch-Schritts; ein vollständig definiertes Objekt ist ein Hauptschritt.
public enum enumSBstep { none, completeDefine }

/// <summary>
/// Answer callback for yes/no boxes, such as the one CheckBox receives in Wuerfel2.
/// </summary>
public delegate void myCheckDelegate(bool bYes);
public delegate int myBauplatteRaster();

// enumeratoren für TektonSystem
public enum statusWeiche
{ gerade, quer, aus, alternierend, none }

// Lok und Waggons
public enum LokStatus { none, stehtVorwaerts, stehtRueckwaerts, faehrtVorwaerts, faehrtRueckwaerts, gestoert }
public enum WagenStatus { none, abgekuppelt, ersterWagenVorne, letzterWagenHinten, Mittelwagen, gestoert }

public enum Fahrzeugart { Lok, ersterWagen, letzterWagen, Einzelwagen, unbekannt }

public enum enumSig
{
    none, rot, gruen, aus
}

// Rigidbodies
public enum bombenTyp
{
    none, verzoegert, ev
}

public enum WaterQuality
{
    /// <summary>
    /// Values are explicit, so Low equals the default 0.
    /// </summary>
    High = 2, Medium = 1, Low = 0
}
