/*
 * Serializable pairs used in game data. enum_quantity couples an enum value with a signed amount
 * and formats it as resource text. enum_string_image couples an enum value with a localized label
 * and a sprite.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

[Serializable]
public struct enum_quantity<T> where T : Enum
{
    public T resourceToChange;
    public int changesQuantity;
    public string GetLocalizedString(string endingSep = "")
    {
        string resourceString = "";
        //ResourceType
        if (typeof(T) == typeof(E_Resource))
        {
            // Converts the generic value to E_Resource through its name. A quantity of 5 gives "+5
            // " plus the label, -3 gives "-3 ", and 0 gives "0 " with no sign.
            E_Resource eResource = (E_Resource)Enum.Parse(typeof(E_Resource), resourceToChange.ToString());
            enum_string_image<E_Resource> resourceIcon = ResourcesManager.Instance.GetResourceInfo(eResource);
            resourceString += (changesQuantity > 0 ? "+" : "") + changesQuantity.ToString() + " " + resourceIcon.LocalizedString + endingSep;
            return resourceString;
        }
        else //throw excepion
        {
            throw new ArgumentException();
        }
    }
}
[Serializable]
public struct enum_string_image<T>
{
    public T enumVariable;
    public LocalizedString localizedString;
    public string LocalizedString { get { return localizedString.GetLocalizedString(); } }
    public Sprite sprite;
}
