/*
 * Builds Unity Mesh objects from hand-written vertex, UV, triangle and normal arrays. The shapes
 * are a flat quad, a rectangular frame with a through-opening (one standing on y = 0, one centred
 * on the origin), a gabled prism sized from another object's scale, and a roof body whose ridge
 * can be shorter than its base and shifted along its own axis. The *MeshVerwaltung methods turn
 * grid counts into world sizes by multiplying with the raster, then call a gen method. Each gen
 * method first puts a new Mesh into the shared mesh field, fills it through a make helper or
 * inline, and then records the kind in myGenMeshType. Some kinds also get a name or an asset path.
 * Every gen method looks up and caches the Inaktiv component of the scene object named
 * InaktivierbareObjekte, so that object must exist whenever a mesh is generated; the private
 * arrays are scratch buffers that each call overwrites.
 */
using UnityEngine;

public class MeshGenerieren : MonoBehaviour
{
    /// <summary>
    /// Set at the end of every gen method to the kind just built, so it reflects only the most
    /// recent call.
    /// </summary>
    public GenMeshType myGenMeshType;
    /// <summary>
    /// Asset path written by genTuer, genFenster and genDach from their size parameters;
    /// genRechteck and genDachstuhl leave it untouched, so after those it still holds the path of
    /// an earlier call.
    /// </summary>
    public string myMeshPfad;

    /// <summary>
    /// Vertex buffer of the quad only; the other shapes assemble their vertices in sumVertices.
    /// </summary>
    Vector3[] newVertices;
    /// <summary>
    /// Concatenation of a shape's vertex groups in a fixed order; the index lists address vertices
    /// by their position here, so resizing or reordering a group shifts every later index.
    /// </summary>
    Vector3[] sumVertices;
    /// <summary>
    /// One UV per vertex, allocated to the length of the vertex array the same method just built.
    /// </summary>
    Vector2[] newUV;
    Vector2[] newUV2;
    /// <summary>
    /// Index triples of the single triangle list, or of submesh 0 in genDach.
    /// </summary>
    int[] newTriangles;
    /// <summary>
    /// Used only by genDach, for submesh 1 and submesh 2.
    /// </summary>
    int[] newTriangles2;
    int[] newTriangles3;
    /// <summary>
    /// Working mesh shared by the gen methods and the make helpers; each helper writes into
    /// whatever this field holds, so the gen method must assign a new Mesh here before calling it.
    /// </summary>
    private Mesh mesh;
    GameObject myInactive;
    /// <summary>
    /// Looked up once from the scene and then reused; only genDachstuhl and genDach call into it.
    /// </summary>
    Inaktiv myInactiveScript;
    /// <summary>
    /// Returns a new vertical quad of the given integer height and width, bottom edge on y = 0 and
    /// centred on x = 0; beidseitig adds reversed copies of its triangles.
    /// </summary>
    public Mesh genRechteck(int sizeHeigth, int sizeWidth, bool beidseitig)
    {
        // A fresh Mesh per call, so a mesh returned earlier is not altered by later calls.
        mesh =new Mesh();
        makeRechteck(sizeHeigth, sizeWidth, beidseitig);
        if (myInactiveScript == null)
        {
            // Runs only while the cache is empty; GameObject.Find returns null when no active
            // object has this name, and the GetComponent call on the next line then throws.
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        myGenMeshType = GenMeshType.Rechteck;
        return mesh;
    }
    /// <summary>
    /// Writes vertices, UVs, triangles and normals of the quad into mesh; the sizes are ints, so
    /// halving sizeWidth is integer division, e.g. width 3 gives x from -1 to 1.
    /// </summary>
    private void makeRechteck(int sizeHeigth, int sizeWidth, bool beidseitig)
    {
        // Vertex order is top-left 0, top-right 1, bottom-left 2, bottom-right 3, all at z = 0;
        // the triangle indices below depend on this order.
        newVertices = new Vector3[]
        {
            new Vector3(-sizeWidth/ 2, sizeHeigth, 0),
            new Vector3(sizeWidth/ 2, sizeHeigth, 0),
            new Vector3(-sizeWidth/ 2, 0, 0),
            new Vector3(sizeWidth/ 2, 0, 0),
        };

        // Vertices are set before triangles because Unity checks triangle indices against the
        // current vertex count when triangles are assigned.
        mesh.vertices = newVertices;

        newUV = new Vector2[newVertices.Length];

        // Each UV projects its vertex onto the x–z plane; since every vertex here has z = 0, v is
        // 0 for all four.
        for (int i = 0; i < newUV.Length; i++)
        {
            newUV[i] = new Vector2(newVertices[i].x, newVertices[i].z);
        }

        mesh.uv = newUV;

        // With beidseitig each triangle is listed again with two indices swapped, which reverses
        // its winding so the quad has triangles facing both ways (12 indices); otherwise only the
        // first 6 are used.
        if (beidseitig)
        {
            newTriangles = new int[]
{
    0, 1, 2, 1, 2, 3, //beidseitige Darstellung
    0, 2, 1, 1, 3, 2, //beidseitige Darstellung
                  };
        }
        else
        {
            newTriangles = new int[]
            {
                        0, 1, 2, 1, 2, 3, //Face 1 einseitige Darstellung
            };
        }
        

        mesh.triangles = newTriangles;

        // One +z normal per vertex; the array length must equal the four vertices or Unity does
        // not accept the assignment.
        Vector3[] normals = new Vector3[]
        {
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
        };

        mesh.normals = normals;
    }
    /// <summary>
    /// Builds the frame that stands on y = 0 from world-unit sizes; fRaster is used only to turn
    /// height and width back into grid counts for the asset path.
    /// </summary>
    public Mesh genTuer(float fRaster, float sizeHeight, float sizeWidth, float sizeDepth, float thicknessFrame)
    {
        mesh = new Mesh();
        makeTuer(sizeHeight, sizeWidth, sizeDepth, thicknessFrame);
        // Same cached lookup as in genRechteck; building the frame itself does not use the
        // component.
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        // Example: fRaster 2, sizeHeight 6 and sizeWidth 4 give the file name Tuer_2_3_2.asset,
        // with the counts 3 and 2 recovered by division.
        myMeshPfad = "Assets/DorriZo/GenerierteObjekte/" + "Tuer_"+ fRaster.ToString() +"_"+ (sizeHeight / fRaster).ToString() + "_" + (sizeWidth / fRaster).ToString() + ".asset";
        myGenMeshType = GenMeshType.Tuer;
        return mesh;
    }
    /// <summary>
    /// Builds a frame of outer size sizeWidth by sizeHeight, extruded from z = -sizeDepth/2 to
    /// +sizeDepth/2, with side posts and top bar thicknessFrame wide and a lower bottom bar; the
    /// opening between them goes all the way through.
    /// </summary>
    private void makeTuer(float sizeHeight, float sizeWidth, float sizeDepth, float thicknessFrame)
    {
        // The bottom bar is a third of the frame thickness, e.g. thicknessFrame 0.33 gives 0.11.
        float botNext = thicknessFrame / 3;

        // Index layout of sumVertices, fixed by the copy order below: 0-3 front bottom bar, 4-7
        // front top bar, 8-11 inner corners of the front, 12-23 the same three groups on the back,
        // 24-27 opening floor, 28-31 opening ceiling, 32-35 left and 36-39 right opening walls.
        Vector3[] newVerticesBottom = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, 0, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, 0, -sizeDepth / 2),
            new Vector3( - sizeWidth / 2, botNext , -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, botNext, -sizeDepth / 2),
        };
        Vector3[] newVerticesTop = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, sizeHeight - thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight - thicknessFrame, -sizeDepth / 2),
            new Vector3( - sizeWidth / 2, sizeHeight , -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight, -sizeDepth / 2),
        };
        // Inner corners are inset by thicknessFrame on both sides, so the opening is sizeWidth -
        // 2·thicknessFrame wide and runs from botNext to sizeHeight - thicknessFrame, e.g. width 2
        // and frame 0.33 leave 1.34.
        Vector3[] newVerticesInnerFront = new Vector3[]
        {
            new Vector3(- sizeWidth / 2 + thicknessFrame, botNext , -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, botNext, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, (sizeHeight - thicknessFrame) , -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, (sizeHeight - thicknessFrame), -sizeDepth / 2),
        };
        Vector3[] newVerticesBottomBack = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, 0, sizeDepth / 2),
            new Vector3( + sizeWidth / 2, 0, sizeDepth / 2),
            new Vector3( - sizeWidth / 2, botNext , sizeDepth / 2),
            new Vector3( + sizeWidth / 2, botNext, sizeDepth / 2),
        };
        Vector3[] newVerticesTopBack = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, sizeHeight - thicknessFrame, sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight - thicknessFrame, sizeDepth / 2),
            new Vector3( - sizeWidth / 2, sizeHeight , sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight, sizeDepth / 2),
        };
        Vector3[] newVerticesInnerBack = new Vector3[]
        {
             new Vector3(- sizeWidth / 2 + thicknessFrame, botNext , sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, botNext, sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, (sizeHeight - thicknessFrame) , sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, (sizeHeight - thicknessFrame), sizeDepth / 2),
        };
        // The opening faces get vertices of their own rather than reusing the face corners,
        // because the UV loops below project them on other axes than the front and back.
        Vector3[] newVerticesInnerBottom = new Vector3[] //innere Unterseite
        {
            new Vector3(- sizeWidth / 2 + thicknessFrame, botNext, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, botNext, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, botNext, sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, botNext, sizeDepth / 2),
        };
        Vector3[] newVerticesInnerTop = new Vector3[] //innere Oberseite
        {
            new Vector3(- sizeWidth / 2 + thicknessFrame, sizeHeight - thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, sizeHeight - thicknessFrame, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, sizeHeight - thicknessFrame, sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, sizeHeight - thicknessFrame, sizeDepth / 2),
        };

        Vector3[] newVerticesInnerLeftVert = new Vector3[] //Tür an der langen Seite links
        {
            new Vector3(- sizeWidth / 2 +thicknessFrame, botNext, -sizeDepth / 2),
            new Vector3( - sizeWidth / 2 +thicknessFrame, sizeHeight - thicknessFrame, -sizeDepth / 2) ,
            new Vector3(- sizeWidth / 2 +thicknessFrame, botNext, sizeDepth / 2) ,
            new Vector3(- sizeWidth / 2 +thicknessFrame, sizeHeight - thicknessFrame, sizeDepth / 2),
        };
        Vector3[] newVerticesInnerRightVert = new Vector3[] //Tür an der langen Seite rechts
        {
            new Vector3(sizeWidth / 2 - thicknessFrame, botNext, -sizeDepth / 2),
            new Vector3( sizeWidth / 2 -thicknessFrame, sizeHeight - thicknessFrame, -sizeDepth / 2) ,
            new Vector3(sizeWidth / 2 -thicknessFrame, botNext, sizeDepth / 2) ,
            new Vector3(sizeWidth / 2 -thicknessFrame, sizeHeight - thicknessFrame, sizeDepth / 2),
        };

        // Ten groups of four give 40 vertices; a new group must be counted here, get its own copy
        // loop and fit into the front and UV ranges below.
        sumVertices = new Vector3[newVerticesBottom.Length + newVerticesTop.Length + newVerticesInnerFront.Length
            + newVerticesBottomBack.Length + newVerticesTopBack.Length + newVerticesInnerBack.Length 
            + newVerticesInnerBottom.Length + newVerticesInnerTop.Length
            + newVerticesInnerLeftVert.Length + newVerticesInnerRightVert.Length]; //eingeben welche neuen Arrays es gibt bzw die die einbezogen werden sollen

        for (int i = 0; i < newVerticesBottom.Length; i++)
        {
            sumVertices[i] = newVerticesBottom[i];
        }
        // counter is the start index of the next group and advances by each group's length, so the
        // groups land at 0, 4, 8 … 36.
        int counter = newVerticesBottom.Length;
        for (int i = 0; i < newVerticesTop.Length; i++)
        {
            sumVertices[i + counter] = newVerticesTop[i];
        }
        counter += newVerticesTop.Length;
        for (int i = 0; i < newVerticesInnerFront.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerFront[i];
        }
        counter += newVerticesInnerFront.Length;
        for (int i = 0; i < newVerticesBottomBack.Length; i++)
        {
            sumVertices[i + counter] = newVerticesBottomBack[i];
        }
        counter += newVerticesBottomBack.Length;
        for (int i = 0; i < newVerticesTopBack.Length; i++)
        {
            sumVertices[i + counter] = newVerticesTopBack[i];
        }
        counter += newVerticesTopBack.Length;
        for (int i = 0; i < newVerticesInnerBack.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerBack[i];
        }
        counter += newVerticesInnerBack.Length;
        for (int i = 0; i < newVerticesInnerBottom.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerBottom[i];
        }
        counter += newVerticesInnerBottom.Length;
        for (int i = 0; i < newVerticesInnerTop.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerTop[i];
        }
        counter += newVerticesInnerTop.Length;
        for (int i = 0; i < newVerticesInnerLeftVert.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerLeftVert[i];
        }
        counter += newVerticesInnerLeftVert.Length;
        for (int i = 0; i < newVerticesInnerRightVert.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerRightVert[i];
        }


        mesh.vertices = sumVertices;

        newUV= new Vector2[sumVertices.Length];
        // Dividing by the larger of height and width maps that extent to a span of 1, e.g. height
        // 3 and width 2 give max 3 and front vertex 7 at (1, 3) maps to (0.33, 1); x runs from
        // -width/2, so u is centred on 0.
        float max = Mathf.Max(sizeHeight, sizeWidth);
        // front is 24, the six face groups, all projected on x and y.
        int front = newVerticesBottom.Length + newVerticesTop.Length + newVerticesInnerFront.Length + newVerticesBottomBack.Length + newVerticesTopBack.Length + newVerticesInnerBack.Length;

        for (int i = 0; i < front; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].x/max, sumVertices[i].y/max);
        }
        // Indices 24-31, the opening floor and ceiling, use x and z because their y is constant.
        for (int i = front; i < front + newVerticesInnerBottom.Length + newVerticesInnerTop.Length; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].x/max, sumVertices[i].z/max);
        }
        // Indices 32-39, the opening walls, use y and z because their x is constant.
        for (int i = front + newVerticesInnerBottom.Length + newVerticesInnerTop.Length; i < newUV.Length; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].y/max, sumVertices[i].z/max);
        }

        mesh.uv = newUV;

        // Front face from 0-11 (bars plus the posts between them), back face from 12-23, outer
        // sides and top from corners of the front and back groups, and the four opening faces from
        // 24-39; no triangle spans the y = 0 underside.
        newTriangles = new int[]
        {
            1,0,2, 1,2,3, //Face 1
            5,4,6, 5,6,7, //Face 2
            10,2,4, 2,10,8, //Face Links
            5,9,11, 3,9,5, //Face Rechts
            12,13,14, 14,13,15, //Face Unten
            16,17,18, 18,17,19, //Face Oben
            14,22,16, 22,14,20, //E1
            21,17,23, 21,15,17, //E2
            36,38,39, 36,39,37, //E3 von links vorn auf die eine Seite

            1,19,13, 1,7,19,//E5

            32,35,34, 32,33,35,//E3 von außen nach rechts hinten

            0,18,6, 0,12,18,//E5

            30,28,29, 30,29,31,//E3von links hinten

            18,7,6, 18,19,7, //E5

            24,26,27, 24,27,25, //E3 von rechts vorn
        };

        mesh.triangles = newTriangles; 
        // One normal per vertex in group order: +z for the 12 front, -z for the 12 back, +y then
        // -y for opening floor and ceiling, +x then -x for left and right walls, 40 in all; the
        // outer sides and top reuse front and back vertices and so carry their ±z normals.
        Vector3[] normals = new Vector3[]
        {
            Vector3.forward, // 12
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,

            -Vector3.forward, // 12
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,

            Vector3.up, //8
            Vector3.up,
            Vector3.up,
            Vector3.up,
            -Vector3.up,
            -Vector3.up,
            -Vector3.up,
            -Vector3.up,


            Vector3.right, // 8
            Vector3.right,
            Vector3.right,
            Vector3.right,
            -Vector3.right,
            -Vector3.right,
            -Vector3.right,
            -Vector3.right,
        };

        mesh.normals = normals;

        //RecalculateNormals erzeugt aus den vorhanden Vertices und Triangles Normalen - kann eine sehr
        //aufwendige Alternative sein. Hier im Fall von einseitiger Darstellung nicht sinnvoll
    }
    /// <summary>
    /// Same flow as genTuer for the centred frame, writing a Fenster_ path, e.g. fRaster 2,
    /// sizeHeight 6 and sizeWidth 4 give Fenster_2_3_2.asset.
    /// </summary>
    public Mesh genFenster(float fRaster, float sizeHeight, float sizeWidth, float sizeDepth, float thicknessFrame)
    {
        mesh = new Mesh();
        makeFenster(sizeHeight, sizeWidth, sizeDepth, thicknessFrame);
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        myMeshPfad = "Assets/DorriZo/GenerierteObjekte/" + "Fenster_" +fRaster.ToString() +"_" +(sizeHeight / fRaster).ToString() + "_" + (sizeWidth / fRaster).ToString() + ".asset";
        myGenMeshType = GenMeshType.Fenster;
        return mesh;
    }
    /// <summary>
    /// Uses the same 40-vertex group layout, UV projection and normal order as makeTuer; the frame
    /// spans -sizeHeight/2 to +sizeHeight/2, and the bottom bar is the full thicknessFrame high.
    /// </summary>
    private void makeFenster(float sizeHeight, float sizeWidth, float sizeDepth, float thicknessFrame)
    {
        Vector3[] newVerticesBottom = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, - sizeHeight /2, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, - sizeHeight /2, -sizeDepth / 2),
            new Vector3( - sizeWidth / 2, - sizeHeight /2 + thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, - sizeHeight /2 + thicknessFrame, -sizeDepth / 2),
        };
        Vector3[] newVerticesTop = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, sizeHeight/2 - thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight/2 - thicknessFrame, -sizeDepth / 2),
            new Vector3( - sizeWidth / 2, sizeHeight /2, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight/2, -sizeDepth / 2),
        };
        // The opening runs from -sizeHeight/2 + thicknessFrame to sizeHeight/2 - thicknessFrame,
        // e.g. height 3 and frame 0.33 leave 2.34.
        Vector3[] newVerticesInnerFront = new Vector3[]
        {
            new Vector3(- sizeWidth / 2 + thicknessFrame, - sizeHeight /2 + thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, - sizeHeight /2 + thicknessFrame, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, (sizeHeight/2 - thicknessFrame) , -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, (sizeHeight/2 - thicknessFrame), -sizeDepth / 2),
        };
        Vector3[] newVerticesBottomBack = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, - sizeHeight/2, sizeDepth / 2),
            new Vector3( + sizeWidth / 2, - sizeHeight/2, sizeDepth / 2),
            new Vector3( - sizeWidth / 2, - sizeHeight/2 + thicknessFrame , sizeDepth / 2),
            new Vector3( + sizeWidth / 2, - sizeHeight/2 + thicknessFrame, sizeDepth / 2),
        };
        Vector3[] newVerticesTopBack = new Vector3[]
        {
            new Vector3( - sizeWidth / 2, sizeHeight/2 - thicknessFrame, sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight/2 - thicknessFrame, sizeDepth / 2),
            new Vector3( - sizeWidth / 2, sizeHeight/2, sizeDepth / 2),
            new Vector3( + sizeWidth / 2, sizeHeight /2, sizeDepth / 2),
        };
        Vector3[] newVerticesInnerBack = new Vector3[]
        {
             new Vector3(- sizeWidth / 2 + thicknessFrame, - sizeHeight/2 + thicknessFrame, sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, - sizeHeight/2 + thicknessFrame, sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, (sizeHeight/2 - thicknessFrame) , sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, (sizeHeight/2 - thicknessFrame), sizeDepth / 2),
        };
        Vector3[] newVerticesInnerBottom = new Vector3[] //innere Unterseite
        {
            new Vector3(- sizeWidth / 2 + thicknessFrame, - sizeHeight/2 + thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, - sizeHeight/2 + thicknessFrame, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, - sizeHeight/2 + thicknessFrame, sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, - sizeHeight/2 + thicknessFrame, sizeDepth / 2),
        };
        Vector3[] newVerticesInnerTop = new Vector3[] //innere Oberseite
        {
            new Vector3(- sizeWidth / 2 + thicknessFrame, sizeHeight/2 - thicknessFrame, -sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, sizeHeight/2 - thicknessFrame, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 + thicknessFrame, sizeHeight/2 - thicknessFrame, sizeDepth / 2),
            new Vector3( + sizeWidth / 2 - thicknessFrame, sizeHeight/2 - thicknessFrame, sizeDepth / 2),
        };
        Vector3[] newVerticesInnerLeftVert = new Vector3[] //Tür an der langen Seite links
        {
            new Vector3(- sizeWidth / 2 +thicknessFrame, - sizeHeight/2+thicknessFrame, -sizeDepth / 2),
            new Vector3(- sizeWidth / 2 +thicknessFrame, sizeHeight/2-thicknessFrame , -sizeDepth / 2) ,
            new Vector3( - sizeWidth / 2 +thicknessFrame, - sizeHeight/2 +thicknessFrame, sizeDepth / 2) ,
            new Vector3(- sizeWidth / 2 +thicknessFrame, sizeHeight/2-thicknessFrame, sizeDepth / 2),
         };
        Vector3[] newVerticesInnerRightVert = new Vector3[] //Tür an der langen Seite rechts
        {
            new Vector3(sizeWidth / 2 - thicknessFrame, - sizeHeight/2+thicknessFrame, -sizeDepth / 2),
            new Vector3(sizeWidth / 2 -thicknessFrame, sizeHeight/2-thicknessFrame , -sizeDepth / 2) ,
            new Vector3( sizeWidth / 2 -thicknessFrame, - sizeHeight/2 +thicknessFrame, sizeDepth / 2) ,
            new Vector3(sizeWidth / 2 -thicknessFrame, sizeHeight/2-thicknessFrame, sizeDepth / 2),
        };

        sumVertices = new Vector3[newVerticesBottom.Length + newVerticesTop.Length + newVerticesInnerFront.Length
            + newVerticesBottomBack.Length + newVerticesTopBack.Length + newVerticesInnerBack.Length
            + newVerticesInnerBottom.Length + newVerticesInnerTop.Length
            + newVerticesInnerLeftVert.Length + newVerticesInnerRightVert.Length]; //eingeben welche neuen Arrays es gibt bzw die die einbezogen werden sollen

        for (int i = 0; i < newVerticesBottom.Length; i++)
        {
            sumVertices[i] = newVerticesBottom[i];
        }
        int counter = newVerticesBottom.Length;
        for (int i = 0; i < newVerticesTop.Length; i++)
        {
            sumVertices[i + counter] = newVerticesTop[i];
        }
        counter += newVerticesTop.Length;
        for (int i = 0; i < newVerticesInnerFront.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerFront[i];
        }
        counter += newVerticesInnerFront.Length;
        for (int i = 0; i < newVerticesBottomBack.Length; i++)
        {
            sumVertices[i + counter] = newVerticesBottomBack[i];
        }
        counter += newVerticesBottomBack.Length;
        for (int i = 0; i < newVerticesTopBack.Length; i++)
        {
            sumVertices[i + counter] = newVerticesTopBack[i];
        }
        counter += newVerticesTopBack.Length;
        for (int i = 0; i < newVerticesInnerBack.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerBack[i];
        }
        counter += newVerticesInnerBack.Length;
        for (int i = 0; i < newVerticesInnerBottom.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerBottom[i];
        }
        counter += newVerticesInnerBottom.Length;
        for (int i = 0; i < newVerticesInnerTop.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerTop[i];
        }
        counter += newVerticesInnerTop.Length;
        for (int i = 0; i < newVerticesInnerLeftVert.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerLeftVert[i];
        }
        counter += newVerticesInnerLeftVert.Length;
        for (int i = 0; i < newVerticesInnerRightVert.Length; i++)
        {
            sumVertices[i + counter] = newVerticesInnerRightVert[i];
        }


        mesh.vertices = sumVertices;

        newUV = new Vector2[sumVertices.Length];
        float max = Mathf.Max(sizeHeight, sizeWidth);
        int front = newVerticesBottom.Length + newVerticesTop.Length + newVerticesInnerFront.Length + newVerticesBottomBack.Length + newVerticesTopBack.Length + newVerticesInnerBack.Length;

        for (int i = 0; i < front; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].x / max, sumVertices[i].y/max);
        }
        for (int i = front; i < front + newVerticesInnerBottom.Length + newVerticesInnerTop.Length; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].x/max, sumVertices[i].z/max);
        }
        for (int i = front + newVerticesInnerBottom.Length + newVerticesInnerTop.Length; i < newUV.Length; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].y/max, sumVertices[i].z/max);
        }

        mesh.uv = newUV;

        // Same as the door list plus the last two triangles over vertices 0, 1, 12 and 13, which
        // close the outer underside at y = -sizeHeight/2.
        newTriangles = new int[]
        {
            1,0,2, 1,2,3, //Face 1
            5,4,6, 5,6,7, //Face 2
            10,2,4, 2,10,8, //Face Links
            5,9,11, 3,9,5, //Face Rechts
            12,13,14, 14,13,15, //Face Unten
            16,17,18, 18,17,19, //Face Oben
            14,22,16, 22,14,20, //E1
            21,17,23, 21,15,17, //E2
            36,38,39, 36,39,37, //E3 von links vorn auf die eine Seite

            1,19,13, 1,7,19,//E5

            32,35,34, 32,33,35,//E3 von außen nach rechts hinten

            0,18,6, 0,12,18,//E5

            30,28,29, 30,29,31,//E3von links hinten

            18,7,6, 18,19,7, //E5

            24,26,27, 24,27,25, //E3 von rechts vorn

            0,13,12, 0,1,13, //Unten
        };

        mesh.triangles = newTriangles;
        Vector3[] normals = new Vector3[]
        {
            Vector3.forward, // 12
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,

            -Vector3.forward, // 12
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,

            Vector3.up, //8
            Vector3.up,
            Vector3.up,
            Vector3.up,
            -Vector3.up,
            -Vector3.up,
            -Vector3.up,
            -Vector3.up,


            Vector3.right, // 8
            Vector3.right,
            Vector3.right,
            Vector3.right,
            -Vector3.right,
            -Vector3.right,
            -Vector3.right,
            -Vector3.right,
        };

        mesh.normals = normals;
    }
    /// <summary>
    /// Builds a gabled prism over the footprint given by myDecke's local scale, x scale as length
    /// and z scale as width, ridge along x at z = 0 and triangular gables at both x ends; height
    /// and myRaster appear only in the mesh name.
    /// </summary>
    public Mesh genDachstuhl(float myRaster, GameObject myDecke, float height)
    {
        mesh = new Mesh();
        // Half extents, since the shape is centred on the origin in x and z.
        float dekeLaenge = myDecke.transform.localScale.x / 2;
        float dekeBreite = myDecke.transform.localScale.z / 2;
        // Ridge height from the half width and a fixed 26.5° pitch converted to radians, e.g.
        // scale.z 10 gives 5 · tan(26.5°) ≈ 2.49.
        float giebelHeight = (myDecke.transform.localScale.z / 2) * Mathf.Tan((26.5f / 360) * 2 * Mathf.PI);

        // Index layout: 0-2 gable at +x, 3-5 gable at -x, 6-9 slope toward +z, 10-13 slope toward
        // -z, 14-17 floor rectangle, 18-20 and 21-23 second copies of the two gables.
        Vector3[] vertices0 = new Vector3[]
        {
            new Vector3( + dekeLaenge,giebelHeight,  0),   // 0
            new Vector3( + dekeLaenge,0,  + dekeBreite), // 1
            new Vector3( + dekeLaenge,0,  - dekeBreite), // 2
        };
        Vector3[] vertices1= new Vector3[]
        {
            new Vector3( - dekeLaenge, giebelHeight,0),   // 0
            new Vector3(- dekeLaenge, 0,  - dekeBreite), // 1
            new Vector3( - dekeLaenge, 0,  + dekeBreite), // 2
        };
        Vector3[] vertices2 = new Vector3[]
        {
             new Vector3( + dekeLaenge,0,  + dekeBreite), // 1 
            new Vector3( + dekeLaenge,giebelHeight,  0),   // 0
            new Vector3(- dekeLaenge, 0,  + dekeBreite), // 2
            new Vector3( - dekeLaenge, giebelHeight,0),   // 0

        };
        Vector3[] vertices3 = new Vector3[]
        {
            new Vector3( + dekeLaenge, 0,  - dekeBreite), // 2
            new Vector3(- dekeLaenge, 0,  - dekeBreite), // 1
            new Vector3( + dekeLaenge, giebelHeight,0),   // 0
            new Vector3( - dekeLaenge, giebelHeight,0),   // 0
        };

        Vector3[] vertices17 = new Vector3[]
        {
            new Vector3( + dekeLaenge, 0,  + dekeBreite),
            new Vector3(- dekeLaenge, 0,  + dekeBreite),
            new Vector3( + dekeLaenge, 0,  - dekeBreite),
            new Vector3(- dekeLaenge, 0,  - dekeBreite),
        };
        Vector3[] vertices18 = new Vector3[] //Giebel links
        {
            new Vector3( + dekeLaenge, giebelHeight,0), //0
            new Vector3( + dekeLaenge, 0,  + dekeBreite), //1
            new Vector3( + dekeLaenge, 0,  - dekeBreite), //2

        };
        Vector3[] vertices19 = new Vector3[]  //Giebel rechts
        {
            new Vector3( - dekeLaenge, giebelHeight,0), //0
            new Vector3( - dekeLaenge, 0,  - dekeBreite), //1
            new Vector3( - dekeLaenge, 0,  + dekeBreite), //2

        };
        // Seven groups, 24 vertices.
        sumVertices = new Vector3[vertices0.Length + vertices1.Length + vertices2.Length
            + vertices3.Length + vertices17.Length + vertices18.Length + vertices19.Length]; //eingeben welche neuen Arrays es gibt bzw die die einbezogen werden sollen

        int counter;
        for(int i = 0; i < vertices0.Length; i++)
        {
            sumVertices[i] = vertices0[i];
        }
        counter = vertices0.Length;
        for (int i = 0; i < vertices1.Length; i++)
        {
            sumVertices[i + counter] = vertices1[i];
        }
        counter += vertices1.Length;
        for (int i = 0; i < vertices2.Length; i++)
        {
            sumVertices[i + counter] = vertices2[i];
        }
        counter += vertices2.Length;
        for (int i = 0; i < vertices3.Length; i++)
        {
            sumVertices[i + counter] = vertices3[i];
        }
        counter += vertices3.Length;
        for (int i = 0; i < vertices17.Length; i++)
        {
            sumVertices[i + counter] = vertices17[i];
        }
        counter += vertices17.Length;
        for (int i = 0; i < vertices18.Length; i++)
        {
            sumVertices[i + counter] = vertices18[i];
        }
        counter += vertices18.Length;
        for (int i = 0; i < vertices19.Length; i++)
        {
            sumVertices[i + counter] = vertices19[i];
        }

        mesh.vertices = sumVertices;
        newUV= new Vector2[sumVertices.Length];
        // Only the two gables get UVs from their (y, z) coordinates; every vertex from index 6 on
        // is set to (0, 1).
        for (int i = 0; i < vertices0.Length; i++)
        {
            newUV[i] = new Vector2(vertices0[i].y, vertices0[i].z);
        }
        for (int i = 0; i < vertices1.Length; i++)
        {
            newUV[i + vertices0.Length] = new Vector2(vertices1[i].y, vertices1[i].z);
        }
        for (int i = vertices0.Length + vertices1.Length; i < sumVertices.Length; i++)
        {
            newUV[i] =  Vector2.up; 
        }


        mesh.uv = newUV;

        // The gable copies are listed in reversed order (18,20,19 and 21,23,22 against 0,1,2 and
        // 3,4,5), so each gable has a triangle facing each way; each slope is two triangles.
        newTriangles = new int[]
{
    0, 1, 2, //Face 1
    3, 4, 5, //Face 2
    18,20,19, 21,23,22,//Giebel
    6,7,8, 7,9,8, //Face 3
    10,11,12, 11,13,12, //Face 4
};

        mesh.triangles = newTriangles;

        Vector3 normalBodenOben = Vector3.up;
        Vector3 normalBodenUnten = Vector3.up;
        // 24 hand-set normals matching the vertex count; RecalculateNormals further down replaces
        // all of them.
        Vector3[] normals = new Vector3[]{
            Vector3.forward, //vorn 0-2
            Vector3.forward,
            Vector3.forward,
            -Vector3.forward,//hinten 3-5
            -Vector3.forward,
            -Vector3.forward,
            normalBodenOben, //6-9
            normalBodenOben,
            normalBodenOben,
            normalBodenOben,
            normalBodenUnten, //10-13
            normalBodenUnten,
            normalBodenUnten,
            normalBodenUnten,
            -Vector3.up, //14-17
            -Vector3.up,
            -Vector3.up,
            -Vector3.up,
            -Vector3.forward,// 18-20
            -Vector3.forward,
            -Vector3.forward,
            Vector3.forward, //21-23
            Vector3.forward,
            Vector3.forward,
        };
        mesh.normals = normals;
        // Same cached lookup as in genRechteck; here the component is needed for the GetMeshNummer
        // call that follows.
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        myInactiveScript.GetMeshNummer();
        // Example: raster 1, height 3 and a scale of 8 by 6 give DachstuhlMesh_1_3_8_6.
        mesh.name = "DachstuhlMesh_" + myRaster.ToString() + "_" + height.ToString() + "_" + myDecke.transform.localScale.x.ToString()
            + "_" + myDecke.transform.localScale.z;
        // Recomputes each vertex normal from its adjacent triangles; keeping the gable copies as
        // separate vertices keeps opposite-facing triangles from averaging to a zero normal.
        mesh.RecalculateNormals();
        myGenMeshType = GenMeshType.Dachstuhl;
        return mesh;
    }

    /// <summary>
    /// Scales grid counts to world units and builds a new door mesh on each call, since devMesh is
    /// still null at the check; depth is 1.01 and frame thickness 0.33 of the raster.
    /// </summary>
    public Mesh TuerMeshVerwaltung(float myRaster, float myHeight, float myWidth)
    {
        Mesh devMesh = null;
        if (devMesh == null)
        {
            // Example: raster 2, height 3 and width 1 call genTuer with 6, 2, depth 2.02 and frame
            // 0.66.
            return genTuer(myRaster, myHeight * myRaster, myWidth * myRaster, myRaster * 1.01f, myRaster * 0.33f);
        }
        return devMesh;
    }
    /// <summary>
    /// Same scaling and constants as TuerMeshVerwaltung, for the centred frame.
    /// </summary>
    public Mesh FensterMeshVerwaltung(float myRaster, float myHeight, float myWidth)
    {
        Mesh devMesh = null;
        if (devMesh == null)
        {
            return genFenster(myRaster, myHeight * myRaster, myWidth * myRaster, myRaster * 1.01f, myRaster * 0.33f);
        }
        return devMesh;
    }
    /// <summary>
    /// devMesh is null at the check, so each call builds a new prism.
    /// </summary>
    public Mesh DachstuhlMeshVerwaltung(float myRaster, GameObject myDecke, float myHeight)
    {
        Mesh devMesh = null;
        if (devMesh == null)
        {
            devMesh = genDachstuhl(myRaster, myDecke, myHeight);
        }
        return devMesh;
    }
    /// <summary>
    /// Passes its arguments unchanged to genDach; verschiebenRechts becomes verschiebungRechts.
    /// </summary>
    public Mesh DachMeshVerwaltung(float fRaster, float breiteUnten, float breiteOben, float laengeUnten, float fHoehe, bool bLaengs, float verschiebenRechts)
    {
        Mesh devMesh = null;
        if (devMesh == null)
        {
            devMesh = genDach(fRaster, breiteUnten, breiteOben, laengeUnten, fHoehe, bLaengs, verschiebenRechts);
        }

        return devMesh;
    }
    /// <summary>
    /// Builds a roof over a length × width base at y = 0 with a ridge breiteOben long at fHoehe,
    /// shifted by verschiebungRechts; bLaengs chooses a ridge along x or along z, and the result
    /// has three submeshes (one end each in 0 and 1, slopes and base in 2).
    /// </summary>
    public Mesh genDach(float myRaster, float breiteUnten, float breiteOben, float laengeUnten, float fHoehe,bool bLaengs, float verschiebungRechts)
    {
        mesh = new Mesh();
        float length = laengeUnten;
        float width = breiteUnten;
        float height = fHoehe;
        // Half ridge length; the ridge ends sit at ±w2 plus the shift along the ridge axis.
        float w2 = breiteOben / 2;

        // Every group starts as an empty array so it is assigned on every path; both branches then
        // replace all nine.
        Vector3[] newVerticesDachL = new Vector3[0];//Dach links
        Vector3[] newVerticesDachR = new Vector3[0];//Dach rechts
        Vector3[] newVerticesDachVorn= new Vector3[0];//Dach vorn
        Vector3[] newVerticesDachHinten= new Vector3[0];//Dach hinten
        Vector3[] newVerticesBodenUnten= new Vector3[0];//Boden unten
        Vector3[] newVerticesBodenOben= new Vector3[0];//Boden oben

        Vector3[] newVerticesGiebelBreit =new Vector3[0];//Giebel links
        Vector3[] newVerticesGiebelLang = new Vector3[0];//Giebel rechts
        Vector3[] newVerticesSchraegM = new Vector3[0];

        // Ridge along x at z = 0: end triangles 0-2 and 3-5 rise from x = ±length/2, and the quads
        // 6-9 and 10-13 slope down to z = +width/2 and -width/2.
        if (bLaengs) //auf langer Seite ausgerichtetes Dach
        {
            newVerticesDachL = new Vector3[]
        {
            new Vector3( (w2 + verschiebungRechts),height,  0),   // 0
            new Vector3( (length / 2),0,  (width / 2)), // 1  breit
            new Vector3( (length / 2),0,  (- width / 2)), // 2  breit
        };
            newVerticesDachR = new Vector3[]
            {
            new Vector3(- w2 + verschiebungRechts, height,0),   // 0
            new Vector3(- (length / 2), 0,  (- width / 2)), // 1  breit
            new Vector3(- (length / 2), 0,  (width / 2)), // 2  breit
            };
            newVerticesDachVorn = new Vector3[]
            {
                new Vector3( (length / 2),0,  (width / 2)), // 1    breit
                new Vector3( (w2 + verschiebungRechts),height,  0),   // 0
                new Vector3(- (length / 2), 0,  (width / 2)), // 1   breit
                new Vector3( - w2 + verschiebungRechts, height,0),   // 0

            };
            newVerticesDachHinten = new Vector3[]
            {
                new Vector3( (length / 2), 0,  (- width / 2)), // 2  breit
                new Vector3(- (length / 2), 0,  (- width / 2)), //  breit
                new Vector3( (w2 + verschiebungRechts), height, 0), 
                new Vector3( - w2 + verschiebungRechts, height,0), 
            };
            // The base rectangle 14-17 has the same corners in both branches.
            newVerticesBodenUnten = new Vector3[]
            {
                new Vector3( (length / 2), 0,  (width / 2)),  // breit
                new Vector3(- (length / 2), 0,  (width / 2)), // breit
                new Vector3( (length / 2), 0,  (- width / 2)), // breit
                new Vector3(- (length / 2), 0,  (- width / 2)), // breit
            };
            // Groups 18-20, 21-23, 24-27 and 28-31 repeat the positions of 0-2, 3-5, 6-9 and
            // 10-13; the index lists wind them the other way, so each end and slope has triangles
            // facing both ways.
            newVerticesBodenOben = new Vector3[]
            {
                new Vector3( (w2 + verschiebungRechts), height,0), 
                new Vector3( (length / 2), 0,  (width / 2)),  // breit
                new Vector3( (length / 2), 0,  (- width / 2)), // breit
            };
            newVerticesGiebelBreit = new Vector3[]
            {
                new Vector3(- w2 + verschiebungRechts, height, 0),
                new Vector3(- (length / 2), 0,  (- width / 2)), // breit
                new Vector3(- (length / 2), 0,  (width / 2)), // breit
            };
            newVerticesGiebelLang = new Vector3[]
            {
                new Vector3( (length / 2), 0,  (width / 2)), // breit
                new Vector3( (w2 + verschiebungRechts), height, 0),
                new Vector3(- (length / 2), 0,  (width / 2)), // breit
                new Vector3(- w2 + verschiebungRechts, height, 0),
            };
            newVerticesSchraegM = new Vector3[]
            {    
                new Vector3( (length / 2), 0,  (- width / 2)), // breit
                new Vector3(- (length / 2), 0,  (- width / 2)), // breit
                new Vector3( (w2 + verschiebungRechts), height,0), 
                new Vector3(- w2 + verschiebungRechts, height,0), 
            };
        }
        else//auf Breiterseite ausgerichtetes Dach
        {
            // Ridge along z at x = 0: end triangles 0-2 and 3-5 rise from z = ±width/2, and the
            // quads 6-9 and 10-13 slope down to x = +length/2 and -length/2.
            newVerticesDachL = new Vector3[]
       {
            new Vector3(  0, height, (w2 + verschiebungRechts)),   // 0
            new Vector3( (length / 2),0,  (width / 2)), // 1  lang
            new Vector3( - (length / 2),0,  (width / 2)), // 2  lang
         };
            newVerticesDachR = new Vector3[]
            {
            new Vector3(0, height, - w2 + verschiebungRechts),   // 0
            new Vector3(- (length / 2), 0,  (- width / 2)), // 1 lang
            new Vector3((length / 2), 0,  (- width / 2)), // 2 lang
            };
            newVerticesDachVorn = new Vector3[]
            {
                new Vector3( (length / 2),0,  (- width / 2)), //  lang
                new Vector3( 0, height,  - w2 + verschiebungRechts),   // 0
                new Vector3( (length / 2), 0,  (width / 2)), // 1 lang
                new Vector3(0, height,  (w2 + verschiebungRechts)),   // 0

            };
            newVerticesDachHinten = new Vector3[]
            {
                new Vector3( - (length / 2), 0,  (width / 2)), //  lang
                new Vector3( 0, height,  (w2 + verschiebungRechts)),
                new Vector3( - (length / 2), 0,  (- width / 2)), // lang
                new Vector3( 0, height, - w2 + verschiebungRechts),
            };
            newVerticesBodenUnten = new Vector3[]
            {
                new Vector3( (length / 2), 0,  (width / 2)),  // breit
                new Vector3(- (length / 2), 0,  (width / 2)), // breit
                new Vector3( (length / 2), 0,  (- width / 2)), // breit
                new Vector3(- (length / 2), 0,  (- width / 2)), // breit
            };
            newVerticesBodenOben = new Vector3[]
            {
                new Vector3( 0, height, (w2 + verschiebungRechts)), 
                new Vector3( (length / 2), 0,  (width / 2)),  // lang
                new Vector3( - (length / 2), 0,  (width / 2)), // lang
            };
            newVerticesGiebelBreit = new Vector3[]
            {
                new Vector3( 0, height, - w2 + verschiebungRechts),
                new Vector3(- (length / 2), 0,  (- width / 2)), // lang
                new Vector3( (length / 2), 0,  (- width / 2)), // lang
            };
            newVerticesGiebelLang = new Vector3[]
            {
                new Vector3( (length / 2), 0,  (- width / 2)), // lang
                new Vector3( 0, height, - w2 + verschiebungRechts),
                new Vector3( (length / 2), 0,  (width / 2)), // lang
                new Vector3( 0, height, (w2 + verschiebungRechts)),
            };
            newVerticesSchraegM = new Vector3[]
            {    
                new Vector3(- (length / 2), 0,  (width / 2)), // breit
                new Vector3(0, height, (w2 + verschiebungRechts)), 
                new Vector3(- (length / 2), 0,  (- width / 2)), // breit
                new Vector3(0, height, - w2 + verschiebungRechts),
            };
        }


        // Nine groups, 32 vertices, in the order the index ranges above assume.
        sumVertices = new Vector3[newVerticesDachL.Length + newVerticesDachR.Length + newVerticesDachVorn.Length
            + newVerticesDachHinten.Length + newVerticesBodenUnten.Length + newVerticesBodenOben.Length
            + newVerticesGiebelBreit.Length + newVerticesGiebelLang.Length + newVerticesSchraegM.Length]; //eingeben welche neuen Arrays es gibt bzw die die einbezogen werden sollen

        int counter;
        for (int i = 0; i < newVerticesDachL.Length; i++)
        {
            sumVertices[i] = newVerticesDachL[i];
        }
        counter = newVerticesDachL.Length;
        for (int i = 0; i < newVerticesDachR.Length; i++)
        {
            sumVertices[i + counter] = newVerticesDachR[i];
        }
        counter += newVerticesDachR.Length;
        for (int i = 0; i < newVerticesDachVorn.Length; i++)
        {
            sumVertices[i + counter] = newVerticesDachVorn[i];
        }
        counter += newVerticesDachVorn.Length;
        for (int i = 0; i < newVerticesDachHinten.Length; i++)
        {
            sumVertices[i + counter] = newVerticesDachHinten[i];
        }
        counter += newVerticesDachHinten.Length;
        for (int i = 0; i < newVerticesBodenUnten.Length; i++)
        {
            sumVertices[i + counter] = newVerticesBodenUnten[i];
        }
        counter += newVerticesBodenUnten.Length;
        for (int i = 0; i < newVerticesBodenOben.Length; i++)
        {
            sumVertices[i + counter] = newVerticesBodenOben[i];
        }
        counter += newVerticesBodenOben.Length;
        for (int i = 0; i < newVerticesGiebelBreit.Length; i++)
        {
            sumVertices[i + counter] = newVerticesGiebelBreit[i];
        }
        counter += newVerticesGiebelBreit.Length;
        for (int i = 0; i < newVerticesGiebelLang.Length; i++)
        {
            sumVertices[i + counter] = newVerticesGiebelLang[i];
        }
        counter += newVerticesGiebelLang.Length;
        for (int i = 0; i < newVerticesSchraegM.Length; i++)
        {
            sumVertices[i + counter] = newVerticesSchraegM[i];
        }

        mesh.vertices = sumVertices;

        newUV = new Vector2[sumVertices.Length];

        // This fills every UV with a planar projection first. The entries set below replace it,
        // and the rest keep the projected value.
        for (int i = 0; i < sumVertices.Length; i++)
        {
            newUV[i] = new Vector2(sumVertices[i].x + sumVertices[i].z, sumVertices[i].y + sumVertices[i].z);
        }

       // Ridge along x: the ends 0-5 get apex (0.5, 1) over a 0-to-1 base, the slopes 6-13 a
       // trapezoid whose top edge is inset by f at each side, and 14-31 keep the projection.
       if (bLaengs) 
        {
            newUV[0] = new Vector2(0.5f, 1);//wichtig Dach links  oben
            newUV[1] = new Vector2(1, 0);//breit rechts unten
            newUV[2] = new Vector2(0, 0);//breit links unten
            newUV[3] = new Vector2(0.5f, 1);//wichtig Dach rechts  oben
            newUV[4] = new Vector2(1, 0);//breit rechts unten
            newUV[5] = new Vector2(0, 0);//breit links unten

            // f is the share of the base length left uncovered at each ridge end, e.g. length 10
            // and ridge 4 give f = 0.5 · 6/10 = 0.3, so the ridge spans u 0.3 to 0.7; the shift
            // does not enter f.
            float f = 0.5f * ((laengeUnten - breiteOben) / laengeUnten);
            newUV[6] = new Vector2(0, 0); 
            newUV[7] = new Vector2(f, 1); 
            newUV[8] = new Vector2(1, 0); 
            newUV[9] = new Vector2(1 - f, 1); 
            newUV[10] = new Vector2(1, 0);  
            newUV[11] = new Vector2(0, 0);  
            newUV[12] = new Vector2(1-f, 1); 
            newUV[13] = new Vector2(f, 1); 

        }
        else
        {
            // Ridge along z: the end-triangle UVs go to the copies 18-23 while 0-5 keep the
            // projection, and f comes from the base width because the slopes now span z.
            newUV[18] = new Vector2(0.5f, 1);//wichtig Dach links  oben
            newUV[19] = new Vector2(1, 0);//breit rechts unten
            newUV[20] = new Vector2(0, 0);//breit links unten
            newUV[21] = new Vector2(0.5f, 1);//wichtig Dach rechts  oben
            newUV[22] = new Vector2(1, 0);//breit rechts unten
            newUV[23] = new Vector2(0, 0);//breit links unten

            // Example: width 6 and ridge 2 give f = 0.5 · 4/6 ≈ 0.33.
            float f = 0.5f * ((breiteUnten - breiteOben) / breiteUnten);
            newUV[6] = new Vector2(0, 0); //Dach links  unten
            newUV[7] = new Vector2(f, 1); //Dach links  oben
            newUV[8] = new Vector2(1, 0);//breit rechts unten
            newUV[9] = new Vector2(1-f, 1);//breit rechts unten
            newUV[10] = new Vector2(0, 0);//Dach links  unten
            newUV[11] = new Vector2(f, 1);//Dach links  oben
            newUV[12] = new Vector2(1, 0);//breit rechts unten
            newUV[13] = new Vector2(1 - f, 1);//breit rechts unten

        }


        mesh.uv = newUV;


        // Submesh 0 holds end triangle 0-2 and its reversed copy 18-20.
        newTriangles = new int[]
{
    0, 1, 2, //Face 1 Dach-L
    18,20,19,//Dach-R
};
        mesh.triangles = newTriangles;

        // Raised to three after submesh 0 is set, because SetTriangles with index 1 or 2 needs the
        // submesh count to be large enough first.
        mesh.subMeshCount = 3;

        // Submesh 1 holds end triangle 3-5 and its reversed copy 21-23.
        newTriangles2 = new int[]
        {
            3, 4, 5, //Face 2   Dach-V
            21,23,22, //Dach-H
        };

        mesh.SetTriangles(newTriangles2, 1);

        // Submesh 2 holds both slopes, the base 14-17 wound one way only, and the reversed slope
        // copies 24-31.
        newTriangles3 = new int[]
        {

            6,7,8, 7,9,8, //Face 3     Boden-Unten
            10,11,12, 11,13,12, //Face 4   Boden-Oben
            14,15,16, 15,17,16, //Vorn-Hinten
            24,26,25, 25,26,27, //rechts-links

            28,30,29, 29,30,31//Giebel Breit
        };

        mesh.SetTriangles(newTriangles3, 2);
        Vector3 normalBodenOben = Vector3.up;
        Vector3 normalBodenUnten = Vector3.up;
        // 32 hand-set normals matching the vertex count; RecalculateNormals at the end replaces
        // them.
        Vector3[] normals = new Vector3[]{
            Vector3.forward, //vorn 0-2
            Vector3.forward,
            Vector3.forward,
            -Vector3.forward,//hinten 3-5
            -Vector3.forward,
            -Vector3.forward,
            normalBodenOben, //6-9
            normalBodenOben,
            normalBodenOben,
            normalBodenOben,
            normalBodenUnten, //10-13
            normalBodenUnten,
            normalBodenUnten,
            normalBodenUnten,
            -Vector3.up,//14-17
            -Vector3.up,
            -Vector3.up,
            -Vector3.up,
            -Vector3.forward,//18-20
            -Vector3.forward,
            -Vector3.forward,
            Vector3.forward,//21-23
            Vector3.forward,
            Vector3.forward,
            -normalBodenOben,
            -normalBodenOben,
            -normalBodenOben,
            -normalBodenOben,
            -normalBodenUnten,
            -normalBodenUnten,
            -normalBodenUnten,
            -normalBodenUnten,
        };
        mesh.normals = normals;
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        myInactiveScript.GetMeshNummer();
        // A zero shift leaves it out of both strings, any other value is appended; e.g. raster 1,
        // base width 6, ridge 2, length 10, height 3, bLaengs true and no shift give
        // DachMesh_1_6_2_10_3_True and Dach_1_6_2_10_True.asset, with fHoehe in the name but not
        // in the path.
        if (verschiebungRechts == 0)
        {
            mesh.name = "DachMesh_" + myRaster.ToString() + "_" + breiteUnten.ToString() + "_" + breiteOben.ToString()
                +"_" + laengeUnten.ToString() + "_" + fHoehe.ToString() + "_" + bLaengs.ToString();
            myMeshPfad = "Assets/DorriZo/GenerierteObjekte/" + "Dach_" + myRaster.ToString() + "_" + breiteUnten.ToString() + "_" + breiteOben.ToString()
                 + "_" + laengeUnten.ToString() + "_" + bLaengs.ToString() + ".asset";
        }
        else
        {
            mesh.name = "DachMesh_" + myRaster.ToString() + "_" + breiteUnten.ToString() + "_" + breiteOben.ToString()
                +"_" + laengeUnten.ToString() + "_" + fHoehe.ToString() + "_" + bLaengs.ToString()+ "_" + verschiebungRechts.ToString();
            myMeshPfad = "Assets/DorriZo/GenerierteObjekte/" + "Dach_" + myRaster.ToString() + "_" + breiteUnten.ToString() + "_" + breiteOben.ToString()
                 + "_" + laengeUnten.ToString() + "_" + bLaengs.ToString() + "_" + verschiebungRechts.ToString() + ".asset";
        }

        // Normals are rebuilt from the triangles; since each face and its reversed copy use
        // separate vertices, their opposite normals are not averaged together.
        mesh.RecalculateNormals();
        myGenMeshType = GenMeshType.Dach;
        return mesh;
    }
}
