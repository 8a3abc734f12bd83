/*
 * Builds a MapTopology from an inline level config, selects the forest style, and checks how its
 * queries pick room templates: by type and index, by a connector's side and width, by an index
 * range, and by how many openings a room has. Forest sets the parsed config and the style before
 * any query. Ids flattens a result to its _idx strings in order, so each assertion checks both
 * membership and order.
 */
using System.Collections.Generic;
using LdtkMap;
using SimpleJSON;
using Xunit;

// The level config lists, per map style, the room templates by type with their connectors.
public class MapTopologyTests
{
    /// <summary>
    /// The cave style has an empty Normal list, so a query that ignored MapStyle would yield
    /// nothing rather than the forest rooms.
    /// </summary>
    const string CONFIG = @"[
      { ""_MapStyle"": ""cave"", ""Normal"": [] },
      { ""_MapStyle"": ""forest"",
        ""Normal"": [
          { ""_idx"": ""10"", ""_path"": ""Rooms/ID_10"", ""_dirConnectors"": { ""w"": [ { ""_count"": 3, ""_pos"": ""0,2"" } ], ""e"": [ { ""_count"": 3, ""_pos"": ""20,2"" } ] } },
          { ""_idx"": ""11"", ""_path"": ""Rooms/ID_11"", ""_dirConnectors"": { ""w"": [ { ""_count"": 3, ""_pos"": ""0,2"" }, { ""_count"": 2, ""_pos"": ""0,8"" } ] } },
          { ""_idx"": ""12"", ""_path"": ""Rooms/ID_12"", ""_dirConnectors"": { ""w"": [ { ""_count"": 2, ""_pos"": ""0,4"" } ], ""n"": [ { ""_count"": 0, ""_pos"": ""5,10"" } ] } },
          { ""_idx"": ""15"", ""_path"": ""Rooms/ID_15"", ""_dirConnectors"": { ""s"": [ { ""_count"": 4, ""_pos"": ""6,0"" } ] } }
        ]
      }
    ]";

    static MapTopology Forest()
    {
        MapTopology topology = new MapTopology();
        topology.allLevels = (JSONArray)JSON.Parse(CONFIG);
        topology.MapStyle = "forest";
        return topology;
    }

    static List<string> Ids(JSONArray rooms)
    {
        List<string> ids = new List<string>();
        for (int i = 0; i < rooms.Count; i++)
        {
            ids.Add((string)rooms[i]["_idx"]);
        }
        return ids;
    }

    [Fact]
    public void TheStyleChoosesItsRoomsAndAnUnknownTypeHasNone()
    {
        MapTopology topology = Forest();

        Assert.Equal(new[] { "10", "11", "12", "15" }, Ids(topology.getAllRoomByType("Normal")));
        // An unknown type yields an empty array, not null, so callers can take Count directly.
        Assert.Equal(0, topology.getAllRoomByType("Boss").Count);
        Assert.Equal("Rooms/ID_12", (string)topology.getLevelFileDataByIdx("12")["_path"]);
        Assert.Null(topology.getLevelFileDataByIdx("99"));
    }

    [Fact]
    public void ConnectorFiltersMatchSideAndWidth()
    {
        MapTopology topology = Forest();
        JSONArray normal = topology.getAllRoomByType("Normal");
        connector west3 = new connector { _dir = "w", _count = 3 };

        // Exactly one opening on the west, three wide.
        Assert.Equal(new[] { "10" }, Ids(topology.getAllMatchRoom(west3, normal)));
        // No west opening three wide at all.
        Assert.Equal(new[] { "12", "15" }, Ids(topology.getUnexceptbleRoom(west3, normal)));
        // Three wide on the west and on the opposite side.
        Assert.Equal(new[] { "10" }, Ids(topology.getPassRoom(west3, new JSONArray { normal[0] })));
    }

    [Fact]
    public void IndexRangesAndExitCountsNarrowTheCandidates()
    {
        MapTopology topology = Forest();

        // A two-element array is an inclusive range, 10 through 12. A single element picks that
        // index alone, so 15 matches and nothing else does.
        Assert.Equal(new[] { "10", "11", "12" }, Ids(topology.getStyledLevelFileDataByIdxArea("Normal", new[] { 10, 12 })));
        Assert.Equal(new[] { "15" }, Ids(topology.getStyledLevelFileDataByIdxArea("Normal", new[] { 15 })));
        JSONArray normal = topology.getAllRoomByType("Normal");
        // Exits of width zero do not count as exits; the "at least" filter counts every opening.
        Assert.Equal(new[] { "10", "11" }, Ids(topology.getNumMatchConInGroup(normal, 2)));
        // Room 12 joins here because its zero-width north opening counts, giving it two openings,
        // while 15 has only one.
        Assert.Equal(new[] { "10", "11", "12" }, Ids(topology.getNumLessConInGroup(normal, 2)));
    }
}
