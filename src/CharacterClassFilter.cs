using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Permits the objects whose character class is one of the listed classes, and denies the rest.
/// </summary>
public class CharacterClassFilter : MonoBehaviour, IPermissionFilter
{
    #region Inspector

    public List<CharacterClass> Classes = new List<CharacterClass>();

    #endregion


    #region IPermissionFilter

    public bool FilterPermits(GameObject o)
    {
        ICharacterClass character = o.GetGameInterface<ICharacterClass>();
        return character != null && Classes.Any(c => c.ID == character.Class.ID);
    }

    public IPermissionFilter GameInterface {
        get { return this; }
    }

    #endregion
}
