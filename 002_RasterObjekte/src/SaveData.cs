/*
 * Top-level save record with the profile list, the lastProfile number and the chosen language.
 */
using System.Collections.Generic;

public class SaveData
{    
    public int lastProfile;
    public List<Profile> profiles;
    public E_Language language;
}
