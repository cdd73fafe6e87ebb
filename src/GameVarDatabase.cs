/*
 * Loads game data assets from Unity Resources folders into one cached manifest of ID-sorted lists
 * and ID-keyed dictionaries, and answers static lookups from it. Every public method reads through
 * the lazy Manifest property, so the first call does all the loading and later calls share the
 * same object. Scene edges become two adjacency lookups, one without fade-to-black transitions and
 * one with them, and NodesInGraph walks either breadth-first. Lookups by an unknown, non-null id
 * return null, false or an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameVarDatabase
{
    /// <summary>
    /// Built once by its constructor. Build order matters there: packs come before sets and sets
    /// before pieces, because each later stage resolves references by searching the list built
    /// before it.
    /// </summary>
    class GameVarManifest
    {
        public List<ProgressMarkerInfo> AllMarkers;
        public List<WorldZoneInfo> AllWorldZones;
        public List<LevelCheckPoint> AllCheckpoints;
        public List<SceneNode> AllSceneNodes;
        public List<CostumePackInfo> AllCostumePacks;
        public List<CostumeSetInfo> AllCostumeSets;
        public List<CostumePieceInfo> AllCostumeInfos;
        public List<string> AllPlacements;
        public List<CharacterClassInfo> AllClasses;
        public Dictionary<string, LevelCheckPoint> CheckpointsById;
        public Dictionary<string, string> AnalyticsScreenIdsByPath;
        public Dictionary<string, List<string>> ProgressMarkersByWorldZone;
        public Dictionary<string, List<CostumePieceInfo>> CostumeInfosBySet;
        public Dictionary<string, CostumePieceInfo> CostumeInfosById;
        public Dictionary<string, CostumeSetInfo> CostumeSetsById;
        public Dictionary<string, CostumePackInfo> CostumePacksById;
        public Dictionary<string, WorldZoneInfo> WorldZonesById;
        public Dictionary<string, ProgressMarkerInfo> MarkersById;
        public Dictionary<string, CharacterClassInfo> ClassesById;
        public ILookup<SceneNode, SceneNode> SceneGraphSeamless;
        public ILookup<SceneNode, SceneNode> SceneGraph;

        public GameVarManifest()
        {
            // Marker assets are projected into ProgressMarkerInfo objects and then unloaded, so
            // only the info copies remain. Distinct removes duplicates only as far as
            // ProgressMarkerInfo equality defines them. Two remaining infos with the same ID make
            // ToDictionary throw.
            var markersInResources = Resources.LoadAll<GameProgressMarker>("Data/GameProgressMarkers");
            AllMarkers = markersInResources
                         .Select(o => new ProgressMarkerInfo(o.ID, o.World.ID, o.CountsAsProgress))
                         .Distinct()
                         .ToList();
            // Sorting uses string.CompareTo, which is culture-sensitive, not ordinal. The same
            // holds for the other ID sorts below.
            AllMarkers.Sort((p1, p2) => p1.ID.CompareTo(p2.ID));
            MarkersById = AllMarkers
                          .ToDictionary(o => o.ID, o => o);
            foreach (var gameProgressMarker in markersInResources)
            {
                Resources.UnloadAsset(gameProgressMarker);
            }

            var worldZonesInResources = Resources.LoadAll<WorldZone>("Data/WorldZones");
            // Grouping by ID lets duplicate zone assets share one entry without a key clash. The
            // first asset in each group supplies Availability and StreamingPriority. Assets with
            // the same ID that appear later are ignored.
            WorldZonesById = worldZonesInResources
                             .GroupBy(o => o.ID)
                             .ToDictionary(group => group.Key, group => new WorldZoneInfo(group.Key, group.First().Availability, group.First().StreamingPriority));
            AllWorldZones = WorldZonesById.Values.ToList();
            AllWorldZones.Sort((p1, p2) => p1.ID.CompareTo(p2.ID));

            var checkpointsInResources = Resources.LoadAll<LevelCheckPoint>("Data/CheckPoints");
            // Checkpoints keep the asset objects themselves rather than info copies, and these
            // assets are not unloaded.
            AllCheckpoints = checkpointsInResources.Distinct().ToList();
            AllCheckpoints.Sort((p1, p2) => p1.ID.CompareTo(p2.ID));
            // Built from the raw array, not the distinct list, so two assets with the same ID make
            // this throw.
            CheckpointsById = checkpointsInResources.ToDictionary(key => key.ID, key => key);

            var costumePacksInResources = Resources.LoadAll<CostumePack>("Data/CostumePacks");
            AllCostumePacks = costumePacksInResources
                              .Select(o => new CostumePackInfo(o.ID, o.PurchaseMode, o.ParentWorld != null ? o.ParentWorld.ID : null, o.RequiredSpaceScale))
                              .Distinct().ToList();
            AllCostumePacks.Sort((p1, p2) => p1.ID.CompareTo(p2.ID));
            CostumePacksById = AllCostumePacks
                               .ToDictionary(o => o.ID, o => o);
            var classesInResources = Resources.LoadAll<CharacterClass>("Data/CharacterClasses");
            // No Distinct here, so a class ID that appears twice makes the ToDictionary below
            // throw.
            AllClasses = classesInResources.Select(o => new CharacterClassInfo(o.ID)).ToList();
            AllClasses.Sort((c1, c2) => c1.ID.CompareTo(c2.ID));
            ClassesById = AllClasses
                          .ToDictionary(o => o.ID, o => o);

            var costumeSetsInResources = Resources.LoadAll<CostumeSet>("Data/CostumeSet");
            AllCostumeSets = costumeSetsInResources
                             .Select(o =>
                             {
                                 string packId = o.Pack != null ? o.Pack.ID : null;
                                 // A set without a pack counts as unlocking with its pack. A set
                                 // with a pack unlocks with it unless the pack's mode is
                                 // SetsIndividuallyUnlockable: a pack in that mode gives false,
                                 // and any other mode gives true.
                                 bool unlocksWithPack = true;
                                 if (packId != null)
                                 {
                                     unlocksWithPack = o.Pack.PurchaseMode != CostumePackPurchaseMode.SetsIndividuallyUnlockable;
                                 }
                                 return new CostumeSetInfo(o.ID, unlocksWithPack,
                                                           AllCostumePacks.FirstOrDefault(pack => pack.ID == packId), o.RequiredSpaceScale);
                             }).Distinct().ToList();
            AllCostumeSets.Sort((p1, p2) => p1.ID.CompareTo(p2.ID));
            CostumeSetsById = AllCostumeSets
                              .ToDictionary(o => o.ID, o => o);

            var costumeInfosInResources = Resources.LoadAll<CostumeInfo>("Data/CostumeInfos");
            AllCostumeInfos = costumeInfosInResources.Distinct()
                                          .Select(o => new CostumePieceInfo(o.ID, o.Type, o.Set != null ? AllCostumeSets.FirstOrDefault(set => set.ID == o.Set.ID) : null)).ToList();
            AllCostumeInfos.Sort((p1, p2) => p1.ID.CompareTo(p2.ID));
            CostumeInfosById = AllCostumeInfos
                               .ToDictionary(o => o.ID, o => o);
            // Pieces with a null SetInfo are left out, so a set ID with no pieces has no entry
            // here.
            CostumeInfosBySet = AllCostumeInfos.Where(o => o.SetInfo != null).GroupBy(o => o.SetInfo.ID).ToDictionary(group => group.Key, group => group.ToList());

            var sceneNodesInResources = Resources.LoadAll<SceneNode>("Data/SceneGraph");
            AllSceneNodes = sceneNodesInResources.ToList();
            // Scene nodes are sorted by asset name, not by an ID. Lookups by path below therefore
            // return the first match in name order.
            AllSceneNodes.Sort((p1, p2) => p1.name.CompareTo(p2.name));

            // Only markers that count towards progress are kept, grouped by their world zone ID
            // string, with marker IDs in the sorted order of AllMarkers.
            ProgressMarkersByWorldZone = AllMarkers
                                         .Where(o => o.CountsTowardsProgress)
                                         .GroupBy(marker => marker.WorldZone)
                                         .ToDictionary(group => group.Key, group => group.AsEnumerable()
                                                                                     .Select(marker => marker.ID)
                                                                                     .ToList());

            // Edges come from the same folder as the nodes. LoadAll filters the folder by type, so
            // only SceneEdge assets are returned.
            var sceneEdgesInResources = Resources.LoadAll<SceneEdge>("Data/SceneGraph");
            // Each node has a HashSet of neighbours, so repeated or mirrored edges collapse. For
            // example, a bidirectional A–B edge plus a separate B→A edge still gives A:{B} and
            // B:{A}.
            var bidiDictionarySeamless = new Dictionary<SceneNode, HashSet<SceneNode>>();
            foreach (var edge in sceneEdgesInResources)
            {
                // Edges with a missing endpoint, self-loops and fade-to-black edges are skipped,
                // so this graph holds only seamless transitions.
                if (edge.From == null || edge.To == null || edge.From == edge.To || edge.FadeToBlack)
                {
                    continue;
                }

                if (!bidiDictionarySeamless.ContainsKey(edge.From))
                {
                    bidiDictionarySeamless.Add(edge.From, new HashSet<SceneNode>());
                }
                bidiDictionarySeamless[edge.From].Add(edge.To);

                if (edge.Bidirectional)
                {
                    if (!bidiDictionarySeamless.ContainsKey(edge.To))
                    {
                        bidiDictionarySeamless.Add(edge.To, new HashSet<SceneNode>());
                    }
                    bidiDictionarySeamless[edge.To].Add(edge.From);
                }
            }
            // Flattened into From/To pairs and turned into an ILookup. Indexing an ILookup with a
            // key it lacks returns an empty sequence, so nodes without outgoing edges yield
            // nothing rather than null.
            SceneGraphSeamless = bidiDictionarySeamless.SelectMany(pair => pair.Value.Select(node => new { From = pair.Key, To = node })).ToLookup(obj => obj.From, obj => obj.To);

            var bidiDictionary = new Dictionary<SceneNode, HashSet<SceneNode>>();
            foreach (var edge in sceneEdgesInResources)
            {
                // Same build as above but fade-to-black edges are kept, so every seamless
                // neighbour also appears here.
                if (edge.From == null || edge.To == null || edge.From == edge.To )
                {
                    continue;
                }

                if (!bidiDictionary.ContainsKey(edge.From))
                {
                    bidiDictionary.Add(edge.From, new HashSet<SceneNode>());
                }
                bidiDictionary[edge.From].Add(edge.To);

                if (edge.Bidirectional)
                {
                    if (!bidiDictionary.ContainsKey(edge.To))
                    {
                        bidiDictionary.Add(edge.To, new HashSet<SceneNode>());
                    }
                    bidiDictionary[edge.To].Add(edge.From);
                }
            }
            SceneGraph = bidiDictionary.SelectMany(pair => pair.Value.Select(node => new { From = pair.Key, To = node })).ToLookup(obj => obj.From, obj => obj.To);

            var placementsInResources = Resources.LoadAll<MarketPlacement>("Data/Placements");
            // Only placement IDs are kept, with duplicates removed and sorted with the default
            // string comparer.
            AllPlacements = placementsInResources.Select(o => o.ID).Distinct().ToList();
            AllPlacements.Sort();

            var screenInfosInResources = Resources.LoadAll<AnalyticsScreenInfo>("Data/Analytics/ScreenInfo");
            // Screen infos without a runtime path are skipped. Two infos sharing a runtime path
            // make ToDictionary throw.
            AnalyticsScreenIdsByPath = screenInfosInResources
                                      .Where(o => !string.IsNullOrEmpty(o.RuntimePath))
                                      .ToDictionary(o => o.RuntimePath, o => o.ID);
        }
    }

    /// <summary>
    /// Stays null until the Manifest property first builds it, and is then reused for the rest of
    /// the session.
    /// </summary>
    private static GameVarManifest _manifest = null;

    public static IEnumerable<ProgressMarkerInfo> AllMarkers()
    {
        return Manifest.AllMarkers;
    }

    public static IEnumerable<WorldZoneInfo> AllWorldZones()
    {
        return Manifest.AllWorldZones;
    }

    public static IEnumerable<LevelCheckPoint> AllCheckpoints()
    {
        return Manifest.AllCheckpoints;
    }

    public static IEnumerable<SceneNode> AllSceneNodes()
    {
        return Manifest.AllSceneNodes;
    }

    public static IEnumerable<CostumePackInfo> AllCostumePacks()
    {
        return Manifest.AllCostumePacks;
    }

    public static IEnumerable<CostumeSetInfo> AllCostumeSets()
    {
        return Manifest.AllCostumeSets;
    }

    public static IEnumerable<CostumePieceInfo> AllCostumeInfos()
    {
        return Manifest.AllCostumeInfos;
    }

    /// <summary>
    /// Declared as an extension method on SceneNode, unlike GetAdjacentEdges. Both return an empty
    /// sequence for a node with no stored neighbours.
    /// </summary>
    public static IEnumerable<SceneNode> GetAdjacentEdgesSeamless(this SceneNode node)
    {
        return Manifest.SceneGraphSeamless[node];
    }

    public static IEnumerable<SceneNode> GetAdjacentEdges(SceneNode node)
    {
        return Manifest.SceneGraph[node];
    }

    public static IEnumerable<string> AllPlacements()
    {
        return Manifest.AllPlacements;
    }

    public static IEnumerable<CharacterClassInfo> AllCharacterClasses()
    {
        return Manifest.AllClasses;
    }

    /// <summary>
    /// Returns the manifest's own list, so changes made by a caller alter the cached data. Returns
    /// null when the set ID has no pieces.
    /// </summary>
    public static IList<CostumePieceInfo> CostumeInfosForSetId(string id)
    {
        Manifest.CostumeInfosBySet.TryGetValue(id, out var result);
        return result;
    }

    public static CostumePieceInfo CostumeInfoForId(string id)
    {
        Manifest.CostumeInfosById.TryGetValue(id, out var result);
        return result;
    }

    public static CostumeSetInfo CostumeSetInfoForId(string id)
    {
        Manifest.CostumeSetsById.TryGetValue(id, out var result);
        return result;
    }

    public static CostumePackInfo CostumePackInfoForId(string id)
    {
        Manifest.CostumePacksById.TryGetValue(id, out var result);
        return result;
    }

    public static LevelCheckPoint CheckpointInfoForId(string id)
    {
        Manifest.CheckpointsById.TryGetValue(id, out var result);
        return result;
    }

    /// <summary>
    /// Scans every set on each enumeration. The query is deferred and runs only when the result is
    /// iterated.
    /// </summary>
    public static IEnumerable<string> CostumeSetIdsForPackId(string id)
    {
        return Manifest.AllCostumeSets
                       .Where(o => o.PackInfo != null && o.PackInfo.ID == id)
                       .Select(o => o.ID);
    }

    public static CharacterClassInfo CharacterClassForId(string id)
    {
        Manifest.ClassesById.TryGetValue(id, out var result);
        return result;
    }

    /// <summary>
    /// Returns the cached list itself when the zone has progress markers, otherwise a fresh empty
    /// list. Zones whose markers all have CountsTowardsProgress false get an empty list.
    /// </summary>
    public static IList<string> ProgressMarkerIdsForWorldZoneId(string worldZoneId)
    {
        var manifest = Manifest;
        if (manifest.ProgressMarkersByWorldZone.ContainsKey(worldZoneId))
            return manifest.ProgressMarkersByWorldZone[worldZoneId];
        else
            return new List<string>();
    }

    public static bool ContainsMarkerWithId(string id)
    {
        return Manifest.MarkersById.ContainsKey(id);
    }

    public static bool ContainsWorldWithId(string id)
    {
        return Manifest.WorldZonesById.ContainsKey(id);
    }

    public static bool ContainsCheckpointWithId(string id)
    {
        return Manifest.CheckpointsById.ContainsKey(id);
    }

    public static bool ContainsCostumePackWithId(string id)
    {
        return Manifest.CostumePacksById.ContainsKey(id);
    }

    public static bool ContainsCostumeSetWithId(string id)
    {
        return Manifest.CostumeSetsById.ContainsKey(id);
    }

    /// <summary>
    /// Linear search that returns the first name-ordered node whose scene has this runtime path, or
    /// null when none matches.
    /// </summary>
    public static SceneNode SceneNodeForRuntimePath(string path)
    {
        return Manifest.AllSceneNodes.Find(o => o.SceneToLoad.RuntimePath == path);
    }

    public static SceneNode SceneNodeForAssetPath(string path)
    {
        return Manifest.AllSceneNodes.Find(o => o.SceneToLoad.AssetPath == path);
    }

    public static WorldZoneInfo WorldZoneInfoForId(string id)
    {
        Manifest.WorldZonesById.TryGetValue(id, out var result);
        return result;
    }

    public static string AnalyticsScreenIdForRuntimePath(string path)
    {
        Manifest.AnalyticsScreenIdsByPath.TryGetValue(path, out var result);
        return result;
    }

    private static GameVarManifest Manifest
    {
        get
        {
            // The first access runs the whole constructor: it loads every Resources folder and
            // builds every list and dictionary.
            if (_manifest == null)
            {
                _manifest = new GameVarManifest();
            }

            return _manifest;
        }
    }

    /// <summary>
    /// Breadth-first walk from root over the chosen graph, followed by the extra nodes of each
    /// reached node. As an iterator it does no work until enumerated, and stopping early skips the
    /// rest, extras included.
    /// </summary>
    public static IEnumerable<SceneNode> NodesInGraph(SceneNode root, bool seamless=true) 
    {
        // Doubles as the visited set and the output record. Add returns false for a node already
        // seen, which stops cycles such as A→B→A from looping.
        HashSet< SceneNode> alreadyChecked = new HashSet<SceneNode>();
        Queue<SceneNode> toCheck = new Queue<SceneNode>();
        toCheck.Enqueue(root);

        var manifest = Manifest;
        while (toCheck.Count > 0)
        {
            var node = toCheck.Dequeue();
            if (alreadyChecked.Add(node))
            {
                yield return node;
                // The graph is chosen per node, but seamless is fixed for the whole walk, so a
                // seamless walk never follows a fade-to-black edge.
                IEnumerable<SceneNode> edges = null;
                if( seamless )
                    edges = manifest.SceneGraphSeamless[node];
                else
                    edges = manifest.SceneGraph[node];
                if( edges != null )
                {
                    foreach (SceneNode n in edges)
                    {
                        toCheck.Enqueue(n);
                    }
                }
            }
        }

        // Runs only after the graph walk is finished. It reads alreadyChecked without changing it,
        // then queues every visited node's ExtraNodesToMakePresent.
        foreach (SceneNode n in alreadyChecked)
        {
            foreach(SceneNode extra in n.ExtraNodesToMakePresent)
            {
                toCheck.Enqueue(extra);
            }
        }

        // Extras are yielded once each but not expanded: neither their edges nor their own extras
        // are followed. For example, with A→B and B listing C as an extra, the walk from A yields
        // A, B, then C, and stops there.
        while (toCheck.Count > 0)
        {
            var node = toCheck.Dequeue();
            if (alreadyChecked.Add(node))
            {
                yield return node;
            }
        }
    }
}
