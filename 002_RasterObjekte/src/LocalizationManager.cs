using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;

public class LocalizationManager : MonoBehaviour
{
    public E_Language CurrentLanguage
    {
        get
        {
            return currentLanguage;
        }
        set
        {
            // The field is set before invoking, so listeners reading CurrentLanguage see the new
            // value. The event also fires when the value is unchanged.
            currentLanguage = value;
            languageChanged.Invoke(value);
            MainMenuManager.saveData.language = value;
        }
    }

    [SerializeField] private E_Language currentLanguage;

    public UnityEvent<E_Language> languageChanged;
    
    private static LocalizationManager instance;

    public static LocalizationManager Instance => instance;

    public void ChangeLanguage(E_Language newLanguage)
    {
        CurrentLanguage = newLanguage;
    }
    
    // make it here so that there is no need to change unityevent parameter type
    public void ChangeLanguage(int newLanguage)
    {
        // No range check: any int is cast through, even one outside E_Language.
        CurrentLanguage = (E_Language)newLanguage;
    }
    
    private void Awake()
    {
        // Survives scene loads.
        DontDestroyOnLoad(transform.gameObject);
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
