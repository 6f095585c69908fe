/*
 * Loads build version data (scene version, platform, build date, Unity version, batch file
 * version) from a binary Ver.dat into public fields of a single kept instance. On WebGL the Batch
 * component fetches the file as bytes through a coroutine, and the callback fills the fields.
 * Elsewhere the file is read directly from disk. Both paths deserialize through VersionesBinder,
 * and if no usable file is found the field defaults stay.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

using System.Globalization;

public class VersionenSpiel : MonoBehaviour
{
    [Serializable()]
    public class Versiones
    {
        public string VersionScene;
        public string Platform;
        public string DatumBuild;
        public string VersionUnity;
        public string VersionBatchdatei;
    }

    // Lässt beim Einlesen der Versionsdatei nur den Typ Versiones zu
    sealed class VersionesBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared and assemblyName is ignored. Any other type in
            // the stream aborts deserialization with a SerializationException.
            if (typeName == typeof(Versiones).FullName)
                return typeof(Versiones);
            throw new SerializationException("Unerwarteter Typ in Ver.dat: " + typeName);
        }
    }

    /// <summary>
    /// These defaults remain when no Ver.dat exists or the downloaded bytes are rejected.
    /// </summary>
    public string VersionScene = "0.0.0";
    public string Platform = "";
    public string DatumBuild = "";
    public string VersionUnity = "";
    public string VersionBatchdatei = "0.0.1";

    /// <summary>
    /// Refers to the first instance that ran Awake; any later instance destroys its own GameObject.
    /// </summary>
    public static VersionenSpiel verCont;

    private bool bDebug = false;


    void Awake()
    {
        // Switches the current thread to invariant culture, so culture-dependent parsing and
        // formatting on it no longer follows the device locale.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        if (verCont != null && verCont != this)
        {
            Destroy(gameObject);
            return;
        }
        else
            verCont = this;

        // DontSave keeps this object out of saved scenes and stops it being destroyed when a new
        // scene loads.
        gameObject.hideFlags = HideFlags.DontSave;

        if (UnityEngine.Application.platform == RuntimePlatform.WebGLPlayer)   // In WebGLPlayer kann so ein File sowieso nur von allzheit bestehen
        {
            Batch myBatchScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Batch>();
            // On WebGL the fields are filled only when the coroutine calls back, so code reading
            // them right after Awake still sees the defaults.
            StartCoroutine(myBatchScript.WebDateiLadenBin("Ver.dat", myVersionsLadenCallback));
            return;
        }


        // The file in persistentDataPath takes precedence; Ver.dat in the working directory is
        // read only when that file is absent.
        if (File.Exists(UnityEngine.Application.persistentDataPath + "/Ver.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionesBinder();
            Versiones data = new Versiones();

            using (Stream stream = File.Open(UnityEngine.Application.persistentDataPath + "/Ver.dat", FileMode.Open))
            {
                // If deserialization throws, the exception leaves Awake before any field is
                // assigned, so the defaults stay.
                data = (Versiones)bf.Deserialize(stream);
            }

            VersionScene = data.VersionScene;
            Platform = data.Platform;
            VersionUnity = data.VersionUnity;
            DatumBuild = data.DatumBuild;
            VersionBatchdatei = data.VersionBatchdatei;
        }
        else if (File.Exists("Ver.dat")) // Das gibt es bei Windows nicht
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionesBinder();
            Versiones data = new Versiones();

            using (Stream stream = File.Open("Ver.dat", FileMode.Open))
            {
                data = (Versiones)bf.Deserialize(stream);
            }

            VersionScene = data.VersionScene;
            Platform = data.Platform;
            VersionUnity = data.VersionUnity;
            DatumBuild = data.DatumBuild;
            VersionBatchdatei = data.VersionBatchdatei;
        }
   }
    private void myVersionsLadenCallback(byte[] myBytes)
    {
        // A payload of 30 bytes or fewer is treated as a failed download and leaves the fields
        // unchanged.
        if (myBytes.Length > 30)   // Dient Abfang, wenn Fehler entstehen
        {
            Versiones data = new Versiones();
                 BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionesBinder();
            MemoryStream myBuf = new MemoryStream(myBytes);
            myBuf.Seek(0, SeekOrigin.Begin);
            data = (Versiones)bf.Deserialize(myBuf);

            VersionScene = data.VersionScene;
            Platform = data.Platform;
            VersionUnity = data.VersionUnity;
            DatumBuild = data.DatumBuild;
            VersionBatchdatei = data.VersionBatchdatei;
        }
    }
}
