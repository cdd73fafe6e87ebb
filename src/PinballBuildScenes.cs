/*
 * Builds the list of scene asset paths for a build. It takes the initial screens, two fixed
 * scenes, every scene in the graphs of the intro checkpoint levels and the after-intro screens. It
 * then adds the scenes of each world zone the configurator reports as unlocked or available for
 * purchase, ordered by streaming priority. Repeated paths are removed at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PinballBuildScenes : ScriptableObject
{
    [SerializeField]
    private GameScreen[] InitialScenes;
    [SerializeField]
    private LevelCheckPoint[] IntroCheckpoints;
    [SerializeField]
    private GameScreen[] AfterIntroScenes;

    public static readonly SceneInfo LOAD_CHECKPOINT_SCENE = new SceneInfo("Assets/Can/Scenes/Dev/Title/IntermLevel.unity");
    public static readonly SceneInfo EMPTY_SCENE = new SceneInfo("Assets/Can/Scenes/Dev/LoadingScene.unity");

    public IList<string> GetBuildScenes(PinballBuildConfigurator configurator)
    {
        var result = new List<string>();
        result.AddRange(InitialScenes.Select(o => o.SceneInfo.AssetPath));
        result.Add(LOAD_CHECKPOINT_SCENE.AssetPath);
        result.Add(EMPTY_SCENE.AssetPath);
        result.AddRange(IntroCheckpoints.SelectMany((o, index) => GameVarDatabase.NodesInGraph(o.Level, false).Select(node => node.SceneToLoad.AssetPath)));
        result.AddRange(AfterIntroScenes.Select(o => o.SceneInfo.AssetPath));

        IEnumerable<LevelCheckPoint> checkpoints = GameVarDatabase.AllCheckpoints();
        IEnumerable<string> sceneNames = GameVarDatabase.AllWorldZones()
            .Where(world =>
                {
                    var availability = configurator.GetWorldAvailability(world.ID);
                    // Zones with any other availability contribute no scenes.
                    return availability == PinballWorldAvailability.AvailableForPurchase || availability == PinballWorldAvailability.Unlocked;
                })
            .OrderBy(o => o.StreamingPriority)
            .SelectMany(world => 
        {
            // Checkpoints match a zone by their level's world ID; several checkpoints in one level
            // yield the same nodes, which the Distinct at the end collapses.
            var checkpointsForZone = checkpoints.Where((LevelCheckPoint checkpoint) => checkpoint.Level.World.ID == world.ID);
            var scenesInZone = checkpointsForZone.SelectMany((LevelCheckPoint checkpoint) => GameVarDatabase.NodesInGraph(checkpoint.Level, false));

            return scenesInZone;
        })
        .Select((SceneNode node) => node.SceneToLoad.AssetPath);

        result.AddRange(sceneNames);

        return result.Distinct().ToList();
	}
}
