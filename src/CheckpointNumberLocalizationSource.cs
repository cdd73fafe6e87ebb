/*
 * Supplies the number of a level checkpoint as a localized string, taken from an assigned source
 * or from the nearest one in the parents.
 */
using UnityEngine;

public class CheckpointNumberLocalizationSource : MonoBehaviour, ILocalizedStringSource {

    public ILevelCheckpointSourceContainer CheckpointSourceOverride = new ILevelCheckpointSourceContainer();

	public string String
    {
        get
        {
            // Returns empty text until both a source and its checkpoint are present.
            if(CheckpointSourceOverride.Result == null || CheckpointSourceOverride.Result.LevelCheckpoint == null)
            {
                return string.Empty;
            }
            else
            {
                return CheckpointSourceOverride.Result.LevelCheckpoint.CheckpointNumber.ToString();
            }
        }
    }

    void Start()
    {
        // The parent lookup runs only when no source was assigned in the inspector.
        if(CheckpointSourceOverride.Result == null)
        {
            CheckpointSourceOverride.Result = InterfaceExtensions.GetGameInterfaceInParents<ILevelCheckpointSource>(gameObject);
        }
    }

}
