using UnityEngine;

public class StartingNote : Note
{
    // Start is called before the first frame update
    void Start()
    {
        // Invoke finds the method by name, so renaming OpenNote silently stops the automatic
        // opening.
        Invoke("OpenNote", InteractTime);
    }
}
