/*
 * Records a plate's changed properties as batch entries, deletes the plate, switches its gravity
 * on and off, and works out which horizontal dock buttons may be used. EintraegeBatchDateiMachen
 * compares each current value with its stored "Alt" counterpart and writes only the differing ones
 * through myBatchScript, opening a change or modification entry first when needed.
 * OnToggleGravChanged and GravEin both pick the plate's own or its container's Rigidbody, warn
 * objects resting above through SweepBoden, free the body's constraints and start the Aufraeumen
 * coroutine. getDockHor and setDockHor probe for neighbouring plates with Rigidbody sweeps whose
 * length is halved while a sweep returns 128 hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte 
{
public partial class Bauplatte : MonoBehaviour
{
    /// <summary>
    /// Writes one batch parameter for each property whose current value differs from its stored
    /// "Alt" value: position, rotation, raster, the three scale axes, gravity, material and the
    /// four wall flags. bChan seeds bGeaendert, which decides the branch each property takes.
    /// </summary>
    private void EintraegeBatchDateiMachen(bool bChan)
    {
        // bGeaendert is shared by all the property blocks below. Once it is true, every later
        // changed property takes the first branch of its block.
        bGeaendert = bChan;
        iDscript myiDscript=this.gameObject.GetComponent<iDscript>();
        bool bStateInvalid=false;
        // setBasisChangedNeu reports through the ref flag whether the stored state is invalid. Its
        // return value becomes iDalt, which the blocks below test against zero.
        iDalt=myBatchScript.setBasisChangedNeu(myiDscript.iD,false,false,ref bStateInvalid);
        // A change entry is begun for an invalid state, for a continued edit (bFortsetzen) or when
        // the caller passed bChan. Both branches make the same beginChan call, and its result
        // replaces iDalt.
        if(bStateInvalid)
        {
            iDalt=myBatchScript.beginChan(myiDscript.iD,myiDscript.iDalt,myiDscript.iDalt,true,false);
        }
        else if(bFortsetzen||bChan)
        {
            iDalt=myBatchScript.beginChan(myiDscript.iD,myiDscript.iDalt,myiDscript.iDalt,true,false);
        }
        // Each block below follows one pattern. If bGeaendert is set or iDalt is zero, a pending
        // bMod first opens a modification entry with beginMod, and the parameter is then added.
        // Otherwise the parameter is added directly and bGeaendert is set.
        if(this.gameObject.transform.position!=posAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                // bMod is cleared right after beginMod, so at most one modification entry is
                // opened per call, however many properties differ. iDscript is fetched again after
                // beginMod.
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                // The position is stored with the offset from getNegPos added, not as the raw
                // transform position.
                myBatchScript.addParameter("Position",this.gameObject.transform.position+myBatchScript.getNegPos());
                bGeaendert=true;
            }
            else
            {
                iDalt=myBatchScript.addParameter("Position",this.gameObject.transform.position+myBatchScript.getNegPos());
                bGeaendert=true;
            }
        }
        if(this.gameObject.transform.rotation!=rotAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                iDalt=myBatchScript.addParameter("Rotation",this.gameObject.transform.rotation);
            }
            else
            {
                myBatchScript.addParameter("Rotation",this.gameObject.transform.rotation);
                bGeaendert=true;
            }
        }
        if(myRasterAlt!=mRaster)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                iDalt=myBatchScript.addParameter("Raster",mRaster);
            }
            else
            {
                myBatchScript.addParameter("Raster",mRaster);
                bGeaendert=true;
            }
        }
        // The scale axes are compared one by one, so only the axes that changed are written. x is
        // stored as Breite, y as Dicke and z as Laenge.
        if(this.gameObject.transform.localScale!=scalAlt)
        {
            if(this.gameObject.transform.localScale.x!=scalAlt.x)
            {
                if(bGeaendert||iDalt==0)
                {
                    if(bMod)
                    {
                        iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                        myiDscript=this.gameObject.GetComponent<iDscript>();
                        bMod=false;
                    }
                    myBatchScript.addParameter("Breite",this.gameObject.transform.localScale.x);
                }
                else
                {
                    iDalt=myBatchScript.addParameter("Breite",this.gameObject.transform.localScale.x);
                    bGeaendert=true;
                }
            }
            if(this.gameObject.transform.localScale.y!=scalAlt.y)
            {
                if(bGeaendert||iDalt==0)
                {
                    if(bMod)
                    {
                        iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                        myiDscript=this.gameObject.GetComponent<iDscript>();
                        bMod=false;
                    }
                    myBatchScript.addParameter("Dicke",this.gameObject.transform.localScale.y);
                }
                else
                {
                    iDalt=myBatchScript.addParameter("Dicke",this.gameObject.transform.localScale.y);
                    bGeaendert=true;
                }
            }
            if(this.gameObject.transform.localScale.z!=scalAlt.z)
            {
                if(bGeaendert||iDalt==0)
                {
                    if(bMod)
                    {
                        iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                        myiDscript=this.gameObject.GetComponent<iDscript>();
                        bMod=false;
                    }
                    myBatchScript.addParameter("Laenge",this.gameObject.transform.localScale.z);
                }
                else
                {
                    iDalt=myBatchScript.addParameter("Laenge",this.gameObject.transform.localScale.z);
                    bGeaendert=true;
                }
            }
        }
        if(bGrav!=bGravAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                myBatchScript.addParameter("Gravitation",bGrav);
            }
            else
            {
                iDalt=myBatchScript.addParameter("Gravitation",bGrav);
                bGeaendert=true;
            }
        }
        // The current material is read from the material script and compared with matAlt, using
        // the same pattern as the other properties.
        matTyp matNu=myMatScript.getMatAct();
        if(matNu!=matAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                myBatchScript.addParameter("Material",matNu);
            }
            else
            {
                iDalt=myBatchScript.addParameter("Material",matNu);
                bGeaendert=true;
            }
        }
        if(bWandNord!=bWandNordAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                myBatchScript.addParameter("bWandNord",bWandNord);
            }
            else
            {
                iDalt=myBatchScript.addParameter("bWandNord",bWandNord);
                bGeaendert=true;
            }
        }
        if(bWandSued!=bWandSuedAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                myBatchScript.addParameter("bWandSued",bWandSued);
            }
            else
            {
                iDalt=myBatchScript.addParameter("bWandSued",bWandSued);
                bGeaendert=true;
            }
        }
        if(bWandOst!=bWandOstAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                myBatchScript.addParameter("bWandOst",bWandOst);
            }
            else
            {
                iDalt=myBatchScript.addParameter("bWandOst",bWandOst);
                bGeaendert=true;
            }
        }
        if(bWandWest!=bWandWestAlt)
        {
            if(bGeaendert||iDalt==0)
            {
                if(bMod)
                {
                    iDalt=myBatchScript.beginMod(this.gameObject,1,"Bauplatte");
                    myiDscript=this.gameObject.GetComponent<iDscript>();
                    bMod=false;
                }
                myBatchScript.addParameter("bWandWest",bWandWest);
            }
            else
            {
                iDalt=myBatchScript.addParameter("bWandWest",bWandWest);
                bGeaendert=true;
            }
        }
        // For a copied plate the entry also gets the source id from iDOriLast as an attribute,
        // plus the copy's base id and the plate's path name from the batch script.
        if(bCopy)
        {
            myBatchScript.addAttribute("IdOri",myBatchScript.iDOriLast);
            myBatchScript.addParameter("IdBasisC",myBatchScript.iDCopy);
            string sPfadname=myBatchScript.getPfadname(this.gameObject);
            myBatchScript.addParameter("PfadKopie",sPfadname);
        }
    }
    //Button Allesloeschen
    private void OnButtonAllesLoeschenPressed()
    {
        iDscript myiDscript=null;
        // Any exception from GetComponent is swallowed and leaves the script null, so the batch
        // step is then simply not deleted.
        try
        {
            myiDscript=gameObject.GetComponent<iDscript>();
        }
        catch
        {}
        if(myiDscript!=null)
        {
            myBatchScript.deleteStep(myiDscript.iD,"");
        }
        if(!batch)
        {
            BauplattenmenueLoeschen();
        }
        gameObject.GetComponent<LLink>().clearLinks();
        if(myObjektBedienung!=null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
        }
        // Unity delays the actual destruction until the end of the current frame, so the object
        // still exists while setLookObjectNeu runs.
        Destroy(gameObject);
        myStillstandsScript.setLookObjectNeu();
    }


    //OnToggleGravChanged
    private void OnToggleGravChanged()
    {
        if (myToggleGrav.isOn)
        {
            // A fixed plate loses its fixed state when it gets gravity. isFestAlt remembers that
            // it was fixed before.
            if(isFest)
            {
                isFest=false;
                isFestAlt=true;
            }
            if (isBasis)
            {
                myToggleGrav.isOn = false;
                bGrav=false;
                return;
            }
            bGrav=true;
            Rigidbody myRigidSweep=null;
            // A plate inside a container sweeps and frees the container's Rigidbody instead of its
            // own. myRigidGet fills the myRigid field used here.
            if(!isInContainer)
            {
                myRigidGet();
                myRigidSweep=myRigid;
            }
            else
            {
                myRigidSweep=myContainerRigidGet();
            }
            // The flags are set before SweepBoden runs, and the constraints are removed only after
            // it, so objects resting on the plate are told first.
            bBodenFaellt=true;
            hasRigid=true;
            SweepBoden(myRigidSweep);
            myRigidSweep.constraints=RigidbodyConstraints.None;
            
            bRigidActive=true;
            // The coroutine is started by name, because StopCoroutine with a string can only stop
            // coroutines that were started with a string.
            StartCoroutine("Aufraeumen");
        }
        else
        {
            bGrav=false;
            // Disabling the component stops Unity from calling its Update and similar per-frame
            // messages.
            this.enabled=false;
            // The Rigidbody is deleted only for base, container, house or fixed plates. Other
            // plates keep their body.
            if(isBasis||isInContainer||isInHaus||isFest)
            {
                myRigidDel();
            }
            
            bBodenFaellt=false;
            StopCoroutine("Aufraeumen");
        }
    }

    /// <summary>
    /// Switches gravity on from code. It follows the toggle's on branch and also sets the toggle on
    /// when one exists. It has no isBasis check and does not set hasRigid.
    /// </summary>
    public void GravEin()
    {
        if(myToggleGrav!=null)
        {
            myToggleGrav.isOn=true;
        }
        if(isFest)
        {
            isFest=false;
            isFestAlt=true;
        }
        bGrav=true;
        Rigidbody myRigidSweep=null;
        if(!isInContainer)
        {
            myRigidGet();
            myRigidSweep=myRigid;
        }
        else
        {
            myRigidSweep=myContainerRigidGet();
        }
        bBodenFaellt=true;
        SweepBoden(myRigidSweep);
        myRigidSweep.constraints=RigidbodyConstraints.None;
        
        bRigidActive=true;
        StartCoroutine("Aufraeumen");
    }

    /// <summary>
    /// Notifies every object just above the plate that its floor is falling. The body is lowered by
    /// thickness and then swept upward over thickness + 1.5. For example, with thickness 0.2 the
    /// sweep starts 0.2 below and travels 1.7, reaching 1.5 above the plate's original position.
    /// </summary>
    private void SweepBoden(Rigidbody myRigidSweep)
    {
        myRigidSweep.transform.position-=thickness*Vector3.up;
        RaycastHit[] myHit=myRigidSweep.SweepTestAll(Vector3.up,thickness+1.5f);
        for(int i=0;i<myHit.Length;i++)
        {
            // The collider named "Stillstandskamera" is skipped, so the camera is never treated as
            // a resting object.
            if(myHit[i].collider.name=="Stillstandskamera")
            {
                continue;
            }
            // Only the first matching component type is notified, checked in this order:
            // Bauplatte, Wuerfel2, Wand, Lampe, Kugelgenerator, Pflanze. Only Bauplatte receives
            // this plate as the falling floor.
            Bauplatte myBauplatte=myHit[i].collider.GetComponent<Bauplatte>();
            if(myBauplatte!=null)
            {
                myBauplatte.BodenFaellt(this.gameObject);
            }
            else
            {
                Wuerfel2 myWuerfel2=myHit[i].collider.GetComponent<Wuerfel2>();
                if(myWuerfel2!=null)
                {
                    myWuerfel2.BodenFaellt();
                }
                else
                {
                    Wand myWand=myHit[i].collider.GetComponent<Wand>();
                    if(myWand!=null)
                    {
                        myWand.BodenFaellt();
                        
                    }
                    else
                    {
                        Lampe myLampe=myHit[i].collider.GetComponent<Lampe>();
                        if(myLampe!=null)
                        {
                            myLampe.BodenFaellt();
                        }
                        else
                        {
                            Kugelgenerator myKugelgenerator=myHit[i].collider.GetComponent<Kugelgenerator>();
                            if(myKugelgenerator!=null)
                            {
                                myKugelgenerator.BodenFaellt();
                            }
                            else
                            {
                                Pflanze myPflanze=myHit[i].collider.GetComponent<Pflanze>();
                                if(myPflanze!=null)
                                {
                                    myPflanze.BodenFaellt();
                                }
                            }
                        }
                    }
                }
            }
            
        }
        // Exactly 128 hits is treated as a result that may be cut short, so the coroutine repeats
        // the sweep later.
        if(myHit.Length==128)
        {
            StartCoroutine(SweepWiederholen(myRigidSweep));
        }
        // Moves the body back up by the same amount, so a sweep leaves the position unchanged.
        myRigidSweep.transform.position+=thickness*Vector3.up;
    }
    /// <summary>
    /// Repeats the upward sweep and its notifications once per second, until a pass returns fewer
    /// than 128 hits or 100 passes are used up. That limits it to about 100 seconds.
    /// </summary>
    private IEnumerator SweepWiederholen(Rigidbody myRigidSweep)
    {
        bool bFertig=false;
        int iDurchlauf=100;
        while(!bFertig&&iDurchlauf>0)
        {
            yield return new WaitForSeconds(1.0f);
            // Each pass lowers and raises the body by thickness, exactly as SweepBoden does.
            myRigidSweep.transform.position-=thickness*Vector3.up;
            RaycastHit[] myHit=myRigidSweep.SweepTestAll(Vector3.up,thickness+1.5f);
            for(int i=0;i<myHit.Length;i++)
            {
                if(myHit[i].collider.name=="Stillstandskamera")
                {
                    continue;
                }
                Bauplatte myBauplatte=myHit[i].collider.GetComponent<Bauplatte>();
                if(myBauplatte!=null)
                {
                    myBauplatte.BodenFaellt(this.gameObject);
                }
                else
                {
                    Wuerfel2 myWuerfel2=myHit[i].collider.GetComponent<Wuerfel2>();
                    if(myWuerfel2!=null)
                    {
                        myWuerfel2.BodenFaellt();
                    }
                    else
                    {
                        Wand myWand=myHit[i].collider.GetComponent<Wand>();
                        if(myWand!=null)
                        {
                            myWand.BodenFaellt();
                            
                        }
                        else
                        {
                            Lampe myLampe=myHit[i].collider.GetComponent<Lampe>();
                            if(myLampe!=null)
                            {
                                myLampe.BodenFaellt();
                            }
                            else
                            {
                                Kugelgenerator myKugelgenerator=myHit[i].collider.GetComponent<Kugelgenerator>();
                                if(myKugelgenerator!=null)
                                {
                                    myKugelgenerator.BodenFaellt();
                                }
                                else
                                {
                                    Pflanze myPflanze=myHit[i].collider.GetComponent<Pflanze>();
                                    if(myPflanze!=null)
                                    {
                                        myPflanze.BodenFaellt();
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
            myRigidSweep.transform.position+=thickness*Vector3.up;
            if(myHit.Length<128)
            {
                bFertig=true;
            }
            iDurchlauf--;
        }
    }
    /// <summary>
    /// Passes a position correction to the standstill script, except for copies. In batch mode it
    /// does so only when setPosReleased returns true. Outside batch mode that call is never made,
    /// because of the short-circuit.
    /// </summary>
    private void positionNachfahren(Vector3 korr)
    {
        if(!bCopy)
        {
            if(!batch||myBatchScript.setPosReleased())
            {
                myStillstandsScript.Nachfahren(korr);
            }
        }
    }
    /// <summary>
    /// Decides which of the four horizontal dock buttons are enabled and which are shown in cyan.
    /// It first checks the look plate's relative position, then sweeps along the four world axes
    /// for any tagged Bauplatte. The sweeps also store the search lengths per direction.
    /// </summary>
    private void getDockHor()
    {
        myRigidGet();
        Bauplatte myBauplatte=null;
        // Plates inside a container cannot dock sideways, so all four buttons are disabled and
        // greyed.
        if(isInContainer)
        {
            myButtonHintenDock.interactable=false;
            faerbeButton(false,myButtonHintenDock);
            myButtonVorneDock.interactable=false;
            faerbeButton(false,myButtonVorneDock);
            myButtonRechtsDock.interactable=false;
            faerbeButton(false,myButtonRechtsDock);
            myButtonLinksDock.interactable=false;
            faerbeButton(false,myButtonLinksDock);
            return;
        }
        GameObject myLookObj=myStillstandsScript.getLookObj();
        bool bWand=false;
        bool bRot=false;
        bool bLila=false;
        bool bLila2=false;
        bool bLila3=false;
        if(myLookObj!=null)
        {
            Bauplatte myLookBauplatte=null;
            // Any exception while reading the look object's component is swallowed. This plate
            // itself is never taken as the look plate.
            try
            {
                if(myLookObj!=this.gameObject)
                {
                    myLookBauplatte=myLookObj.GetComponent<Bauplatte>();
                }
            }
            catch
            {

            }
            
            if(myLookBauplatte!=null)
            {
                myBauplatte=myLookBauplatte;
                // eyeDirection is flattened and normalised but is not used further in this method.
                Vector3 eyeDirection=myBauplatte.transform.position-this.transform.position;
                eyeDirection-=eyeDirection.y*Vector3.up;
                eyeDirection=eyeDirection.normalized;
                bool bNordBlockiert=false;
                bool bSuedBlockiert=false;
                bool bOstBlockiert=false;
                bool bWestBlockiert=false;
                // This is the look plate's left edge minus this plate's right edge, flattened to
                // the horizontal plane. With an unrotated look plate, the dot product with its
                // forward axis is just the z distance between the centres. So more than 0.4 means
                // the look plate lies north.
                Vector3 posRelativ=myBauplatte.transform.position-myBauplatte.transform.localScale.x/2*Vector3.right-this.transform.position-this.transform.localScale.x/2*Vector3.right;
                posRelativ-=posRelativ.y*Vector3.up;
                if(Vector3.Dot(posRelativ,myBauplatte.transform.forward)>0.4f)
                {
                    // Example: this plate at x=0 with width 2 spans -1..1, and a look plate at x=3
                    // spans 2..4. Then 2-1=1 is greater than 0, so there is no x overlap and bRot
                    // is set. If the look plate sits at x=1 (0..2), the value is -1, and the other
                    // edge test gives 2-(-1)=3, which is not below 0. The widths overlap, so bWand
                    // is set.
                    if(Vector3.Dot(posRelativ,Vector3.right)>0.0f)
                    {
                        bRot=true;
                    }
                    else
                    {
                        // This is the look plate's right edge minus this plate's left edge. A
                        // negative value means the look plate lies entirely to the west.
                        posRelativ=myBauplatte.transform.position+myBauplatte.transform.localScale.x/2*Vector3.right-this.transform.position+this.transform.localScale.x/2*Vector3.right;
                        posRelativ-=posRelativ.y*Vector3.up;
                        if(Vector3.Dot(posRelativ,Vector3.right)<0.0f)
                        {
                            bRot=true;
                        }
                        else
                        {
                            bWand=true;
                            // If the plates overlap in width while one lies north of the other,
                            // the north dock button is enabled only when no north link exists yet.
                            if(!bLinkNorden)
                            {
                                bNordBlockiert=true;
                            }
                        }
                    }

                }
                // This is the mirrored test for a look plate more than 0.4 to the south. bLila
                // marks that there is no width overlap.
                posRelativ=myBauplatte.transform.position+myBauplatte.transform.localScale.x/2*Vector3.right-this.transform.position+this.transform.localScale.x/2*Vector3.right;
                posRelativ-=posRelativ.y*Vector3.up;
                if(Vector3.Dot(posRelativ,myBauplatte.transform.forward)<-0.4f)
                {
                    if(Vector3.Dot(posRelativ,Vector3.right)<0.0f)
                    {
                        bLila=true;
                    }
                    else
                    {
                        posRelativ=myBauplatte.transform.position-myBauplatte.transform.localScale.x/2*Vector3.right-this.transform.position-this.transform.localScale.x/2*Vector3.right;
                        posRelativ-=posRelativ.y*Vector3.up;
                        if(Vector3.Dot(posRelativ,Vector3.right)>0.0f)
                        {
                            bLila=true;
                        }
                        else
                        {
                            bWand=true;
                            if(!bLinkSueden)
                            {
                                bSuedBlockiert=true;
                            }
                        }
                    }
                }
                // This is the look plate's front edge minus this plate's back edge. A dot product
                // with its right axis below -0.4 places it west. bLila2 marks no overlap in
                // length.
                posRelativ=myBauplatte.transform.position+myBauplatte.transform.localScale.z/2*Vector3.forward-this.transform.position+this.transform.localScale.z/2*Vector3.forward;
                posRelativ-=posRelativ.y*Vector3.up;
                if(Vector3.Dot(posRelativ,myBauplatte.transform.right)<-0.4f)
                {
                    if(Vector3.Dot(posRelativ,Vector3.forward)<0.0f)
                    {
                        bLila2=true;
                    }
                    else
                    {
                        posRelativ=myBauplatte.transform.position-myBauplatte.transform.localScale.z/2*Vector3.forward-this.transform.position-this.transform.localScale.z/2*Vector3.forward;
                        posRelativ-=posRelativ.y*Vector3.up;
                        if(Vector3.Dot(posRelativ,Vector3.forward)>0.0f)
                        {
                            bLila2=true;
                        }
                        else
                        {
                            bWand=true;
                            if(!bLinkWesten)
                            {
                                bWestBlockiert=true;
                            }
                        }
                    }
                }
                // This is the look plate's back edge minus this plate's front edge. A dot product
                // above 0.4 places it east. bLila3 marks no overlap in length.
                posRelativ=myBauplatte.transform.position-myBauplatte.transform.localScale.z/2*Vector3.forward-this.transform.position-this.transform.localScale.z/2*Vector3.forward;
                posRelativ-=posRelativ.y*Vector3.up;
                if(Vector3.Dot(posRelativ,myBauplatte.transform.right)>0.4f)
                {
                    if(Vector3.Dot(posRelativ,Vector3.forward)>0.0f)
                    {
                        bLila3=true;
                    }
                    else
                    {
                        posRelativ=myBauplatte.transform.position+myBauplatte.transform.localScale.z/2*Vector3.forward-this.transform.position+this.transform.localScale.z/2*Vector3.forward;
                        posRelativ-=posRelativ.y*Vector3.up;
                        if(Vector3.Dot(posRelativ,Vector3.forward)<0.0f)
                        {
                            bLila3=true;
                        }
                        else
                        {
                            bWand=true;
                            if(!bLinkOsten)
                            {
                                bOstBlockiert=true;
                            }
                        }
                    }
                }
                // Each button is enabled only when its direction is blocked and unlinked: Hinten
                // is south, Vorne north, Rechts east and Links west. All four are drawn in their
                // normal colour here.
                myButtonHintenDock.interactable=bSuedBlockiert;
                faerbeButton(false,myButtonHintenDock);
                myButtonVorneDock.interactable=bNordBlockiert;
                faerbeButton(false,myButtonVorneDock);
                myButtonRechtsDock.interactable=bOstBlockiert;
                faerbeButton(false,myButtonRechtsDock);
                myButtonLinksDock.interactable=bWestBlockiert;
                faerbeButton(false,myButtonLinksDock);
            }
        }
        
        // If the plates overlap on any side, the settings above stand and the axis sweeps are
        // skipped.
        if(bWand)
        {
            return;
        }
        // The body is moved 0.1 back against the sweep direction, so the swept distance also
        // covers that band behind the face. It is moved forward again after the sweep.
        myRigid.transform.position-=Vector3.forward*0.1f;
        float myLength=1000.0f;
        // The sweep starts at 1000 and is halved while it returns 128 hits and the length stays at
        // least 0.5. Because halving happens after each sweep, doubling myLength afterwards gives
        // the length of the last sweep. For example, if 1000 and 500 return 128 hits and 250
        // returns fewer, myLength ends at 125 and the search length is 250.
        do
        {
            hitInfo=myRigid.SweepTestAll(Vector3.forward,myLength);
            myLength/=2.0f;

        }while(myLength>=0.5f&&hitInfo.Length==128);
        mySearchLengthNord=myLength+myLength;
        myRigid.transform.position+=Vector3.forward*0.1f;
        bool bFound=false;
        foreach(RaycastHit myHit in hitInfo)
        {
            // Any hit tagged Bauplatte enables the north button. It is drawn cyan only when the
            // look plate lies north without width overlap (bRot).
            if(myHit.collider.gameObject.tag=="Bauplatte")
            {
                myButtonVorneDock.interactable=true;
                if(bRot)
                {
                    faerbeButton(true,myButtonVorneDock);
                }
                else
                {
                    faerbeButton(false,myButtonVorneDock);
                }
                bFound=true;
                break;
            }
        }
        // Without a hit, the button is disabled unless a north link exists, and a linked button
        // keeps its earlier state.
        if(!bFound&&!bLinkNorden)
        {
            myButtonVorneDock.interactable=false;
            faerbeButton(false,myButtonVorneDock);
        }
        // The south sweep starts 0.1 forward of the plate and uses bLila for its colour. The east
        // and west sweeps below use bLila3 and bLila2 in the same way.
        myRigid.transform.position+=Vector3.forward*0.1f;
        myLength=1000.0f;
        do
        {
            hitInfo=myRigid.SweepTestAll(-Vector3.forward,myLength);
            myLength/=2.0f;

        }while(myLength>=0.5f&&hitInfo.Length==128);
        mySearchLengthSued=myLength+myLength;
        myRigid.transform.position-=Vector3.forward*0.1f;
        bFound=false;
        foreach(RaycastHit myHit in hitInfo)
        {
            if(myHit.collider.gameObject.tag=="Bauplatte")
            {
                myButtonHintenDock.interactable=true;
                if(bLila)
                {
                    faerbeButton(true,myButtonHintenDock);
                }
                else
                {
                    faerbeButton(false,myButtonHintenDock);
                }
                
                bFound=true;
                break;
            }
        }
        if(!bFound&&!bLinkSueden)
        {
            myButtonHintenDock.interactable=false;
            faerbeButton(false,myButtonHintenDock);
        }
        myRigid.transform.position-=Vector3.right*0.1f;
        myLength=1000.0f;
        do
        {
            hitInfo=myRigid.SweepTestAll(Vector3.right,myLength);
            myLength/=2.0f;

        }while(myLength>=0.5f&&hitInfo.Length==128);
        mySearchLengthOst=myLength+myLength;
        myRigid.transform.position+=Vector3.right*0.1f;
        bFound=false;
        foreach(RaycastHit myHit in hitInfo)
        {
            if(myHit.collider.gameObject.tag=="Bauplatte")
            {
                myButtonRechtsDock.interactable=true;
                if(bLila3)
                {
                    faerbeButton(true,myButtonRechtsDock);
                }
                else
                {
                    faerbeButton(false,myButtonRechtsDock);
                }
                bFound=true;
                break;
            }
        }
        if(!bFound&&!bLinkOsten)
        {
            myButtonRechtsDock.interactable=false;
            faerbeButton(false,myButtonRechtsDock);
        }
        myRigid.transform.position+=Vector3.right*0.1f;
        myLength=1000.0f;
        do
        {
            hitInfo=myRigid.SweepTestAll(-Vector3.right,myLength);
            myLength/=2.0f;

        }while(myLength>=0.5f&&hitInfo.Length==128);
        mySearchLengthWest=myLength+myLength;
        myRigid.transform.position-=Vector3.right*0.1f;
        bFound=false;
        foreach(RaycastHit myHit in hitInfo)
        {
            if(myHit.collider.gameObject.tag=="Bauplatte")
            {
                myButtonLinksDock.interactable=true;
                if(bLila2)
                {
                    faerbeButton(true,myButtonLinksDock);
                }
                else
                {
                    faerbeButton(false,myButtonLinksDock);
                }
                bFound=true;
                break;
            }
        }
        if(!bFound&&!bLinkWesten)
        {
            myButtonLinksDock.interactable=false;
            faerbeButton(false,myButtonLinksDock);
        }
        // A fixed plate has its body frozen again at the end.
        if(isFest)
        {
            freezeRigid();
        }
    }
    /// <summary>
    /// Sets a button's image to cyan when ein is true. Otherwise it restores the normal colour from
    /// the button's ColorBlock.
    /// </summary>
    private void faerbeButton(bool ein,Button myButton)
    {
        if(ein)
        {
            myButton.image.color=Color.cyan;
        }
        else
        {
            myButton.image.color=myButton.colors.normalColor;
        }
    }
    /// <summary>
    /// Checks whether the look object can be reached by sweeping along a world axis: mode 0 is
    /// north, 1 east, 2 south and 3 west. If it cannot, the ref argument is set to null. Any other
    /// mode returns at once and leaves it unchanged.
    /// </summary>
    private void setDockHor(int mode,ref GameObject myLookObj)
    {
        Vector3 dir=Vector3.zero;
        switch(mode)
        {

            case 0:dir=Vector3.forward;break;
            case 1:dir=Vector3.right;break;
            case 2:dir=-Vector3.forward;break;
            case 3:dir=-Vector3.right;break;
            default:return;
        }
        Vector3 pos=myRigid.transform.position;
        // The sweep runs at the look object's height, starting 0.1 back against the direction. The
        // original position is saved first and restored after the sweep.
        myRigid.transform.position=new Vector3(myRigid.transform.position.x,myLookObj.transform.position.y,myRigid.transform.position.z);
        myRigid.transform.position-=dir*0.1f;
        float length=1000.0f;
        // The sweep lengths are halved from 1000 down to about 0.977, since the next halving drops
        // below 0.5 and ends the loop.
        do
        {
            hitInfo=myRigid.SweepTestAll(dir,length);
            length/=2.0f;

        }while(length>=0.5f&&hitInfo.Length==128);
        myRigid.transform.position=pos;
        bool bFound=false;
        foreach(RaycastHit myHit in hitInfo)
        {
            if(myHit.collider.gameObject==myLookObj&&myHit.collider.gameObject.tag=="Bauplatte")
            {
                bFound=true;
                break;
            }
        }
        // The target is dropped if it was not hit with the Bauplatte tag, or if even the shortest
        // sweep still returned 128 hits.
        if(!bFound||hitInfo.Length==128&&length<0.5f)
        {
            myLookObj=null;
        }
    }
    /// <summary>
    /// Forwards to the two-argument overload with null as the second argument.
    /// </summary>
    private void dockHor(int mode)
    {
        dockHor(mode,null);
    }
}
}
