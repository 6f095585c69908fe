/*
 * Adapts rendering load to the measured frame time. Update records the unscaled frame duration,
 * and FixedUpdate compares it with the thresholds in myTimeValues. From that it steps the Unity
 * quality level, the camera far clip plane and myDistanceMult through parallel tables indexed by
 * quality level. On very slow frames it disables fast wandwuerfel rigidbodies into myDisabledGOs,
 * and on fast frames ReleaseGOs reactivates them in batches. A half-second frame count drives a
 * second, coarser reduction of details, and the fDelay and fDelay2 coroutines hold off further
 * changes for 5 s and 1 s after a step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Flusssteuerung : MonoBehaviour
{
	public bool bFrameRateSupervision = true;
	public bool bExplosionRunning = false;
	private bool bFlyerCollided = false;

	private GameObject myInstObj;
	private GameObject myInaktObj;
	private Inaktiv myInactiveScript;
	private DalvoZo myStillstandsScript;
	private Autopilot autopilot;

	public int myCounter = 0;
	public int myCounterMax = 100;
	public int counterNewRigid = 0;
	public int counterNewRigidMax = 500;
	
	public int iKugelzahlMax = 150;
	public int iKugelzahlMin = 50;
	
    /// <summary>
    /// Far clip plane distances indexed by quality level; the last entry is the maximum used when
    /// details are forced or recovered fully.
    /// </summary>
    int[] myClipPlaneValues = {800, 1000, 1000, 2000, 5000, 10000, 10000};
    
    /// <summary>
    /// Frame-time thresholds in seconds. Above 2 s the release batch shrinks, above 1 s quality
    /// drops and objects are disabled, and above 0.3 s quality drops only. Below 0.2 s quality may
    /// rise, and below 0.1 s it actually rises.
    /// </summary>
    public float[] myTimeValues = {  2.0f,   1.0f,   0.3f,   0.2f,   0.1f};
    public float myDistanceMult = 500f;
    /// <summary>
    /// Values for myDistanceMult, indexed like myClipPlaneValues.
    /// </summary>
    float[] myDistanceValues = {   0f,     25f,    50f,    100f,   250f,   500f,  500f};

    // Fog
    float[] myFogValues = {0.010f, 0.005f, 0.001f, 0.0005f, 0.0001f, 0f, 0f};

    bool  bFlusssteuerungAktiv = false;
    public bool bFlusssteuerungBeschaeftigt = false;

    // Testbereich
    public bool bTest = false;

    // Workaround for getting number of Rigidbodies
    public long numRigidbodies = 0;

    private Text myTextFrame;
    /// <summary>
    /// Batch sizes selected by myCounterMaxIndexAct for myCounterMax (lowered on very slow frames)
    /// and counterNewRigidMax (raised by InkrMyCounterMax).
    /// </summary>
    int[] myCounterMaxValues = {50, 150, 300, 500};
    int myCounterMaxIndexAct = 1;

    int frameAlt = 0;
    float myFrameDeltaTime = 0f;

    // der Berechnung von Details
    float fRefreshTime = 500f; // alle ... Millisekunden                     
    System.DateTime timeAlt = System.DateTime.Now;
    System.TimeSpan deltaTime = System.TimeSpan.Zero;

    bool bAnlaufEigen = true;
    /// <summary>
    /// Watchdog timestamps: one checks gaps between FixedUpdate calls (1 s), the other checks how
    /// long the Stillstandskamera stays unserviced (3 s).
    /// </summary>
    System.DateTime myTimeAltFixed = System.DateTime.Now;          
    System.TimeSpan myLimitFixed = System.TimeSpan.FromSeconds((double)1);
    System.DateTime myTimeAlt = System.DateTime.Now;
    System.TimeSpan myLimit = System.TimeSpan.FromSeconds((double)3);
    bool bWarningMessage = false;
    bool bWarningMessageFixed = false;

    bool redDetails = false;
    bool bSetDetails = false;
    bool bResetDetails = false;
    Vector3 myCamPosAlt = new Vector3(0, 0, 0);
    Quaternion myCamRotAlt = Quaternion.identity;

    bool bDebug = false;
    int myLevel = 0;

    /// <summary>
    /// Bodies disabled because of low frame rate, waiting for ReleaseGOs to reactivate or discard
    /// them.
    /// </summary>
    public List<GameObject> myDisabledGOs;

    /// <summary>
    /// iMultDel counts steps below the top of the detail tables in the half-second check;
    /// iMultDelMerk is the step where recovery stops, -1 meaning no limit.
    /// </summary>
    int iMultDel = 0;
    int iMultDelMerk = -1;
    int iFrames = -1;

    bool bDelayStarted = false;
    bool bDelay = false;

    bool bDelay2Started = false;
    bool bDelay2 = false;

    int iCounter = 0;
    int iCounterMerk = 0;

    bool bResetRed = false;

    void Start()
	{
		// GameObject.Find returns only active objects, so these objects and Oberflieger must be
		// active when Start runs.
		myInstObj = GameObject.Find("InstObjekte");
		myInaktObj = GameObject.Find("InaktivierbareObjekte");

		myInactiveScript = myInaktObj.GetComponent<Inaktiv>();
        GameObject myStillstandsObj = myInactiveScript.GetObject("Stillstandskamera");
        if (myStillstandsObj != null)
		{
			myStillstandsScript = myStillstandsObj.GetComponent<DalvoZo>();
        }

        GameObject myStepScript = GameObject.Find("Oberflieger"); //liefert nur aktive Objekte
		autopilot = myStepScript.GetComponent<Autopilot>();
		myDisabledGOs = new List<GameObject>();

		// Label that shows the frame count of each half-second window.
		myTextFrame = myInactiveScript.GetObject("MenuePositionsanzeige").transform.Find("VerschiebbarerBereich/GruppeQuality/WertFrames").GetComponent<Text>();
		
		myTextFrame.text = "0";

		timeAlt = System.DateTime.Now;

	}

	/// <summary>
	/// Sets bDelay for 5 s; while it is true, the quality increases and the batch-size reduction
	/// are skipped.
	/// </summary>
	IEnumerator fDelay() {
		if (bDelayStarted) {
			yield return 0;
		}
		bDelayStarted = true;
		bDelay = true;
		yield return new WaitForSeconds (5f);
		bDelay = false;
		bDelayStarted = false;
	}

	/// <summary>
	/// Sets bDelay2 for 1 s after a quality increase, so the slow-frame branches return early
	/// instead of immediately lowering quality again.
	/// </summary>
	IEnumerator fDelay2() {
		if (bDelay2Started) {
			yield return 0;
		}
		bDelay2Started = true;
		bDelay2 = true;
		yield return new WaitForSeconds (1f);
		bDelay2 = false;
		bDelay2Started = false;
	}

	void Update()
	{
		// Only stores the duration; FixedUpdate can run several times per rendered frame or not at
		// all, so it reads this value instead of its own delta.
		myFrameDeltaTime = Time.unscaledDeltaTime;
	}

	void FixedUpdate()
	{
		// First pass sets both watchdog timestamps, so time spent before the first fixed step is
		// not counted.
		if (bAnlaufEigen)
		{
			myTimeAltFixed = System.DateTime.Now;
            myTimeAlt = myTimeAltFixed;
			bAnlaufEigen = false;
		}
		
		// The timestamp is only refreshed while the gap stays within 1 s; a longer gap sets the
		// flag once.
		if (System.DateTime.Now - myTimeAltFixed > myLimitFixed)
		{
			if (!bWarningMessageFixed)
			{
				bWarningMessageFixed = true;
			}
		}
		else
		{
			bWarningMessageFixed = false;
			myTimeAltFixed = System.DateTime.Now;

		}


		// Applies a ResetDetails request at the next fixed step.
		if (bResetDetails)
		{
			QualitySettings.SetQualityLevel(1);
			bResetDetails = false;
		}

		GameObject myStillstandsObj = myInactiveScript.GetObject("Stillstandskamera");
		// Without the Stillstandskamera object nothing below runs, including the quality control.
		if (myStillstandsObj == null)
		{
			return;
		}

		// bUeberwachung is set true at the end of each pass. If it is still true on the next pass,
		// the timer is not refreshed, and after 3 s a single log line is written until the flag is
		// found false again.
		if (myStillstandsObj.activeInHierarchy)
		{
			if (myStillstandsScript.bUeberwachung)
			{
				if ((System.DateTime.Now - myTimeAlt) > myLimit)
				{
					if (!bWarningMessage)
					{
						bWarningMessage = true;
						Debug.Log("3 s keine Bedienbarkeit");
					}
				}
			}
			else
			{
				bWarningMessage = false;
				myTimeAlt = System.DateTime.Now;

			}
			myStillstandsScript.bUeberwachung = true;
        }
        else
        {
			bWarningMessage = false;
			myTimeAlt = System.DateTime.Now;
		}


        float myDeltaTime = myFrameDeltaTime;

		// Counts every Rigidbody in the scene each fixed step; the count is compared with
		// myCounterMax and counterNewRigidMax below.
		Rigidbody[] ballsArray = FindObjectsOfType<Rigidbody>();
		numRigidbodies = ballsArray.Length;

		// Above 2 s per frame, myCounterMax moves one table entry down (never below 50), so
		// ReleaseGOs reactivates fewer bodies at once. bResetRed lets a later quality increase
		// clear redDetails.
		if (myDeltaTime > myTimeValues[0] && !bDelay)
		{
			myCounterMaxIndexAct--;
			if (myCounterMaxIndexAct < 0)
			{
				myCounterMaxIndexAct = 0;
			}
			myCounterMax = myCounterMaxValues[myCounterMaxIndexAct];
			StartCoroutine(fDelay());
			bResetRed = true;
		}

		// Falls zu geringe Framerate, dann sofort ein Level niedriger
		if (myDeltaTime > myTimeValues[1])
		{
			if (bDelay2)
			{
				return;
			}
			// bAct alternates while disabling bodies; bFlusssteuerungAktiv marks that quality was
			// lowered, which routes later fast frames to the release branch.
			bool bAct = true;
            bFlusssteuerungAktiv = true;
			bFlusssteuerungBeschaeftigt = true;
            int iZaehler = 0;

			QualitySettings.DecreaseLevel();
			myLevel = QualitySettings.GetQualityLevel();

			// The clip plane is only shortened here, never lengthened.
			if (myClipPlaneValues[myLevel] < myInactiveScript.getCam().farClipPlane)
			{
				myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myLevel];
			}
			
			myDistanceMult = myDistanceValues[myLevel];

			if (!bTest)
			{
				// Disables awake wandwuerfel bodies whose sqrMagnitude of velocity is at least
				// 100, that is, a speed of 10 or more. After each disabled body bAct turns false,
				// so the next array entry is skipped and bAct turns true again.
				for (int i = 0; i < ballsArray.Length; i++)     
				{
					if (bAct)
					{
						if (ballsArray[i].gameObject.tag == "wandwuerfel")
						{
							if (!ballsArray[i].IsSleeping())
							{
								if (ballsArray[i].velocity.sqrMagnitude < 100f)
								{
									continue;
								}
								if (!bDelay)
								{
									StartCoroutine(fDelay());
								}
								bDelay = true;
								ballsArray[i].gameObject.SetActive(false);
								myDisabledGOs.Add(ballsArray[i].gameObject);
								
								// Bei kleinerem iZaehler mehr Rigidelemente auf einmal löschen
                                iZaehler = iZaehler + 1;
                                if (iZaehler < 500 )
								{
									bAct = false;
								}

							}
						}
					}
					else
					{
						bAct = true;
					}
				}
			}

			// Falls Anzahl Kugeln mit Rigidbody über 1/2 maximal wird, dann maximale Kugelzahl verkleinern
			if (myInactiveScript.iActKugelZahl > myInactiveScript.iMaxKugelZahl / 2)
			{
				// With the defaults the step is min(50, (150-50)/3) = 33, so a limit of 150 drops
				// to 117, 84, 51 and then is clamped to 50. It only shrinks while the active count
				// exceeds half the limit.
				myInactiveScript.iMaxKugelZahl = myInactiveScript.iMaxKugelZahl - Mathf.Min(50, (iKugelzahlMax-iKugelzahlMin)/3);
				if (myInactiveScript.iMaxKugelZahl < iKugelzahlMin)
				{
					myInactiveScript.iMaxKugelZahl = iKugelzahlMin;
				}
			}
		}
		else if (myDeltaTime > myTimeValues[2])
		{
			if (bDelay2)
			{
				return;
			}
			// Between 0.3 and 1 s: one quality level down, as long as level 0 is not reached,
			// without disabling objects.
			if (QualitySettings.GetQualityLevel() > 0)
			{
				QualitySettings.DecreaseLevel();
				myLevel = QualitySettings.GetQualityLevel();

				if (myClipPlaneValues[myLevel] < myInactiveScript.getCam().farClipPlane)
				{
					myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myLevel];
				}

				myDistanceMult = myDistanceValues[myLevel];

				bFlusssteuerungAktiv = true;

			}

		}
		// Anheben der Qualität, falls gute Framerate beiher der Objektlöschung (Explosion nicht aktiv)
		else if (myDeltaTime < myTimeValues[3])
		{
			if (bFlusssteuerungAktiv)
			{
				// iFrames is -1 when supervision is off, or it is the frame count of the last
				// half-second window; below 16 the recovery waits.
				if (iFrames < 0 ||  iFrames > 15)
				{
					if (bDelay)
					{
						return;
					}
					// Below 0.1 s quality goes up, and clip plane and distance follow unless
					// redDetails holds them low. Between 0.1 and 0.2 s, disabled bodies are
					// released instead.
					if (myDeltaTime < myTimeValues[4])
					{
						QualitySettings.IncreaseLevel();
						myLevel = QualitySettings.GetQualityLevel();
						if (!redDetails)
						{
							myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myLevel];
							myDistanceMult = myDistanceValues[myLevel];
						}
						bDelay2 = true;
						StartCoroutine(fDelay2());

						bDelay = true;
						StartCoroutine(fDelay());
					} else {  // neu: Löschung nur als letzte Option
						myCounter = 0;
						// Once ReleaseGOs has emptied the list, the explosion and collision flags
						// are cleared. Otherwise a 5 s pause precedes the next batch.
						if (ReleaseGOs())
						{
							bExplosionRunning = false;
							bFlyerCollided = false;
							StopCoroutine(ResetFlyerCollided());
							if (numRigidbodies < counterNewRigidMax)
							{
								counterNewRigid = 0;
							}
						}
						else
						{
							bDelay = true;
							StartCoroutine(fDelay());
						}
					}
				}
			} else  // neu: Löschung, falls es keine Qualitydefiziet gibt
			{
				// Same quality increase without an earlier step-down. It also raises iMaxKugelZahl
				// by 33, up to iKugelzahlMax, while fewer balls are active.
				if (!bDelay)
				{
					if (myDeltaTime < myTimeValues[4])
					{
						if (iFrames < 0 || iFrames > 15)
						{
							QualitySettings.IncreaseLevel();
							myLevel = QualitySettings.GetQualityLevel();
							if (!redDetails)
							{
								myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myLevel];
								myDistanceMult = myDistanceValues[myLevel];
							}
							bDelay2 = true;
							StartCoroutine(fDelay2());

							bDelay = true;
							StartCoroutine(fDelay());
							if (myInactiveScript.iActKugelZahl < iKugelzahlMax)
							{
								myInactiveScript.iMaxKugelZahl = myInactiveScript.iMaxKugelZahl + Mathf.Min(50, (iKugelzahlMax-iKugelzahlMin)/3);
								if (myInactiveScript.iMaxKugelZahl > iKugelzahlMax)
								{
									myInactiveScript.iMaxKugelZahl = iKugelzahlMax;
								}
							}
							// At level 4 or higher, with few rigidbodies and nothing being
							// released, the busy flag is cleared. At level 5 or higher the
							// step-down state ends.
							if (myLevel >= 4)
							{
								if (numRigidbodies < myCounterMax && myCounter == 0)
								{
									bFlusssteuerungBeschaeftigt = false;
									myInactiveScript.RemoveBewegungsUeberwachung(null);
								}
							}
							if (myLevel >= 5)
							{
								bFlusssteuerungAktiv = false;
								// Runter setzen
								if (numRigidbodies < counterNewRigidMax)
								{
									if (counterNewRigid > counterNewRigidMax-100)
									{
										counterNewRigid = counterNewRigidMax-100;
									}
									if (counterNewRigid > 0)
									{
										counterNewRigid = 0;
									}
								}
							}

							if (bResetRed)
							{
								redDetails = false;
								bResetRed = false;
							}
						}
					}
				}
			} 
		}

		if (bFrameRateSupervision)
		{
			if (iFrames == -1)
			{
				iFrames = 0;
			}

			// While SetDetails is pending and the camera has not moved since the last window, each
			// step forces the highest quality level, farthest clip plane and largest distance.
			// This skips the frame-count logic.
			if (bSetDetails)
			{
				if (myInactiveScript.getCam().transform.position != myCamPosAlt || myInactiveScript.getCam().transform.rotation != myCamRotAlt)
				{
					
					myLevel = QualitySettings.GetQualityLevel();
					bSetDetails = false;
					return;
				}
				myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myClipPlaneValues.Length - 1];
				QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);

				myDistanceMult = myDistanceValues[myDistanceValues.Length - 1];
				return;
			}

			if (myDeltaTime < myTimeValues[4])
			{
				if (numRigidbodies < myCounterMax && myCounter == 0)
				{
					bFlusssteuerungBeschaeftigt = false;
				}
			}

			deltaTime = System.DateTime.Now - timeAlt;
			if (deltaTime.Milliseconds + (deltaTime.Seconds * 1000) >= fRefreshTime)
			{
				if (iCounter == System.Int32.MaxValue)
				{
					iCounter = 0;
				} else
				{
					iCounter = iCounter + 1;
				}
				iFrames = Time.frameCount - frameAlt;
				// In a 500 ms window, fewer than 10*500/1000 = 5 frames means minimum distance,
				// shortest clip plane and iMultDel = 5. If this follows right after a recovery
				// step, iMultDelMerk = old iMultDel + 1 caps the next recovery.
				if (iFrames < (10 * fRefreshTime/1000) && Time.frameCount - frameAlt > 0)
				{
					if (iCounter == iCounterMerk+1)   // falls nächstes in Ordnung, dann auf noch einen weniger Aufrunden
					{
						iMultDelMerk = iMultDel + 1;
					}
					myDistanceMult = myDistanceValues[0];
					redDetails = true;
					iMultDel = myDistanceValues.Length - 2;
					if (iMultDelMerk == -1)
					{
						QualitySettings.SetQualityLevel(1);
					}
                    myInactiveScript.getCam().farClipPlane = myClipPlaneValues[0];
				}
				else if (iFrames > (30 * fRefreshTime/1000) && Time.frameCount - frameAlt > 0)
				{
					if (iMultDel > iMultDelMerk)
					{
						myDistanceMult = myDistanceValues[myDistanceValues.Length - iMultDel-1];
						myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myClipPlaneValues.Length - iMultDel - 1];
						if (iMultDel > 0)
						{
							iMultDel = iMultDel - 1;
						}
						else if (myInactiveScript.getCam().transform.position != myCamPosAlt || myInactiveScript.getCam().transform.rotation != myCamRotAlt)
						{
							redDetails = false;
						}
						iCounterMerk = iCounter;
					}
					
				}


				// Any camera movement or arrow key cancels forced details and the recovery limit.
				// It also clears bDetails on the Stillstandskamera's ObjektBedienung.
				if (myInactiveScript.getCam().transform.position != myCamPosAlt || myInactiveScript.getCam().transform.rotation != myCamRotAlt)
				{
					iMultDelMerk = -1;
					bSetDetails = false;
					(myStillstandsScript as DalvoZo).GetComponent<ObjektBedienung>().bDetails = false;
				}

				if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow)   || Input.GetKey(KeyCode.UpArrow)  || Input.GetKey(KeyCode.DownArrow))
				{
					iMultDelMerk = -1;
					bSetDetails = false;
					(myStillstandsScript as DalvoZo).GetComponent<ObjektBedienung>().bDetails = false;
				}
				if (myTextFrame != null)
				{
					myTextFrame.text = iFrames.ToString();
				}
				// Starts the next window and stores the camera pose that the checks above compare
				// against.
				timeAlt = System.DateTime.Now;
				frameAlt = Time.frameCount;
				myCamPosAlt = myInactiveScript.getCam().transform.position;
				myCamRotAlt = myInactiveScript.getCam().transform.rotation;

			}				
		} else
		{
			// Supervision off: full distance, the clip plane of the current level, and iFrames -1
			// so the window checks above pass.
			redDetails = false;
			bSetDetails = false;
			myDistanceMult = myDistanceValues[myDistanceValues.Length - 1];
			myInactiveScript.getCam().farClipPlane = myClipPlaneValues[myLevel];
			iFrames = -1;
		}
	}

    /// <summary>
    /// Starts the explosion, and getCollisionFlyer reports true for 5 s afterwards.
    /// </summary>
    public void setCollisionFlyer()
    {
		bFlyerCollided = true;
		myInactiveScript.StartExplosion();

		// Schutz wenn Flyer auf Qualitätssicherung reagiert. 5 Sekunden keine Flyerdetails
		StartCoroutine(ResetFlyerCollided());
    }

	IEnumerator ResetFlyerCollided()
    {
		yield return new WaitForSeconds(5f);
		bFlyerCollided = false;
    }

	public bool getCollisionFlyer()
    {
		return bFlyerCollided;
    }
	/// <summary>
	/// Reactivates disabled bodies up to myCounterMax per call. It returns true only when no
	/// entries remain.
	/// </summary>
	private bool ReleaseGOs()
	{
		myCounter = 0;
		List<GameObject> myDisabledGOsNew = new List<GameObject>(myDisabledGOs);
		for (int i = 0; i < myDisabledGOs.Count; i++)
		{
			GameObject go = myDisabledGOs[i];
			// Each visited entry leaves the copy; entries not reached before the break stay for
			// the next call.
			myDisabledGOsNew.Remove(myDisabledGOs[i]);
			if (go == null)
			{
				continue;   // Kugel existiert nicht mehr
			}
			
			Rigidbody rigid = null;
			rigid = go.GetComponent<Rigidbody>();     // das ist eine Kugel mit Rigidbody

			// bei zu kleinen y-Positionen löschen
			if (go.transform.position.y < -100 && rigid != null)
			{
				myStillstandsScript.LDelTree(go);
				Object.Destroy(go);
				Debug.Log(go.name + ": y-Position < -100. Gelöscht.");
				continue;
			}
			if (rigid != null)
			{
				if (!go.activeSelf)   // War vorher deaktiviert
				{
					// Base plates stay disabled and, already removed from the copy, are no longer
					// tracked.
					if (go.tag == "Bauplatte" && go.GetComponent<RasterObjekte.Bauplatte>().isBasis)
                    {
						continue;       // Bauplattenbasis sollen nicht hinzugefügt werden
					}
					go.SetActive(true);
					rigid.WakeUp();
					myCounter = myCounter + 1;
				}
				if (myCounter >= myCounterMax)
				{
					break;
				}
			}

		}
		myDisabledGOs = myDisabledGOsNew;
		if (myDisabledGOs.Count == 0)
		{
			return true;
		} 
		return false;
	}

	/// <summary>
	/// Raises counterNewRigidMax to the next table entry, stopping at 500. It returns true when the
	/// top was already reached.
	/// </summary>
	public bool InkrMyCounterMax()
    {
		bool bReturn = false;
		myCounterMaxIndexAct++;
		if (myCounterMaxIndexAct >= myCounterMaxValues.Length)
        {
			myCounterMaxIndexAct = myCounterMaxValues.Length - 1;
			bReturn = true;
        }
		counterNewRigidMax = myCounterMaxValues[myCounterMaxIndexAct];
		return bReturn;
    }

	/// <summary>
	/// Consumed by FixedUpdate: SetDetails forces full details until the camera moves, and
	/// ResetDetails sets quality level 1 once.
	/// </summary>
	public void SetDetails()
	{
		bSetDetails = true;
	}

	public void ResetDetails()
	{
		bSetDetails = false;
		bResetDetails = true;
	}
}
