using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Das Schienenabbild stellt einen statischen Baum dar.
/// Block A:
///     Solange der ZS2 Bereich von Block A nicht belegt ist, werden die DeineListeA berechnet.
/// Block B:
///     Wenn der ZS3 Bereich von Blick A belegt ist, berechnet er DeineListeA.
///     Solange der ZS1 Bereich nicht belegt ist, wird DeineListeB berechnet.
/// Block C:
///     Solange der ZS3 Bereich nicht belegt ist, wird DeineListeB berechnet.
/// Block D:
///     Solange der ZS1 Bereich nicht belegt ist, wird DeineListeA berechnet.
/// </summary>
public partial class Schienenabbild : MonoBehaviour
{
    /// <summary>
    /// Pairs a block with its stored images. Being a struct, a copy read from a list does not write
    /// edits back.
    /// </summary>
    struct BlocklistenEintrag
    {
        public Block myBlock;

        public List<BildSpeicher> myBildListe;
    }

}
